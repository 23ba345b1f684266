using System;
using Garletor.Common.Licensing.Provider.Core.Exceptions;

namespace Garletor.Common.Licensing.Provider.Nalpeiron
{
    /// <summary>
    /// A failure that the file-check library reported.
    /// </summary>
    public class NalpeironLicensingProviderException : LicensingProviderException
    {
        public NalpeironLicensingProviderException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
