using Garletor.Common.Licensing.Provider.Core;

namespace Garletor.Common.Licensing.Provider.Nalpeiron
{
    /// <summary>
    /// The start of the plug-in: the host gets its licensing provider here.
    /// </summary>
    public static class LicensingProviderFactory
    {
        public static ILicensingProvider Create(NalpeironProviderConfiguration configuration)
        {
            return new LicensingProvider(configuration);
        }
    }
}
