// Stand-in for the maker's file-check licensing library: a licence as read from a file check.
// Nothing activates here, so every licence is one that is not activated.
using System;

namespace Garletor.Core.FileCheck
{
    public class License
    {
        private readonly string _mode;

        internal License(string mode)
        {
            _mode = mode;
        }

        /// <summary>
        /// The kind of file check that the licence was read through.
        /// </summary>
        public string Mode
        {
            get
            {
                return _mode;
            }
        }

        public string ModeDetails
        {
            get
            {
                return "No licence is activated on this computer.";
            }
        }

        public bool Authorize()
        {
            return false;
        }

        /// <summary>
        /// The activation server's host name, null as no licence is activated.
        /// </summary>
        public string GetHostName()
        {
            return null;
        }

        public DateTime GetDemoExpirationDate()
        {
            throw new FileCheckException("No demo licence is activated.");
        }
    }
}
