// Stand-in for the host program's licensing framework: its message log, written to standard error.
using System;

namespace Garletor.Common.Licensing.Provider.Core
{
    public class MessageLog
    {
        private static readonly MessageLog _defaultLog = new MessageLog();

        public static MessageLog DefaultLog
        {
            get
            {
                return _defaultLog;
            }
        }

        public void Error(Exception exception)
        {
            Console.Error.WriteLine(exception);
        }

        public void Error(string message, Exception exception)
        {
            Console.Error.WriteLine("{0}: {1}", message, exception);
        }
    }
}
