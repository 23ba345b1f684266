// Stand-in for the host program's licensing framework: the exception that a provider throws to the host.
using System;

namespace Garletor.Common.Licensing.Provider.Core.Exceptions
{
    public class LicensingProviderException : Exception
    {
        /// <summary>
        /// The message's {0} is filled with the inner exception's message.
        /// </summary>
        public LicensingProviderException(string message, Exception innerException)
            : base(String.Format(message, innerException.Message), innerException)
        {
        }
    }
}
