// Stand-in for the maker's file-check licensing library: the exception that it throws.
using System;

namespace Garletor.Core.FileCheck
{
    public class FileCheckException : Exception
    {
        public FileCheckException(string message)
            : base(message)
        {
        }
    }
}
