using Garletor.Common.Licensing.Provider.Core;

namespace Garletor.Common.Licensing.Provider.Nalpeiron
{
    /// <summary>
    /// The host's configuration of the provider: the file checks of each licensing mode, the proxy
    /// and the registry settings of the licence server.
    /// </summary>
    public class NalpeironProviderConfiguration : ILicensingProviderConfiguration
    {
        public const string DefaultLicensingProviderId = "Garletor.Common.Licensing.Provider.Nalpeiron";

        private readonly ILicensingProviderRegistry _registry = new NalpeironProviderRegistry();
        private ProxyInfo _proxy = new ProxyInfo();
        private LicenseInfo _nodeUnlockLicenseInfo;
        private LicenseInfo _nodeLockedLicenseInfo;
        private LicenseInfo _networkLicenseInfo;

        public ILicensingProviderRegistry Registry
        {
            get
            {
                return _registry;
            }
        }

        public ProxyInfo Proxy
        {
            get
            {
                return _proxy;
            }
            set
            {
                _proxy = value;
            }
        }

        /// <summary>
        /// Unlock mode applies when a file exists at this info's FileCheckDllPath; null turns it off.
        /// </summary>
        public LicenseInfo NodeUnlockLicenseInfo
        {
            get
            {
                return _nodeUnlockLicenseInfo;
            }
            set
            {
                _nodeUnlockLicenseInfo = value;
            }
        }

        public LicenseInfo NodeLockedLicenseInfo
        {
            get
            {
                return _nodeLockedLicenseInfo;
            }
            set
            {
                _nodeLockedLicenseInfo = value;
            }
        }

        public LicenseInfo NetworkLicenseInfo
        {
            get
            {
                return _networkLicenseInfo;
            }
            set
            {
                _networkLicenseInfo = value;
            }
        }

        /// <summary>
        /// True when the registry says that no licence server is used.
        /// </summary>
        public bool IsLocal()
        {
            return !_registry.UseLicenseServer;
        }
    }
}
