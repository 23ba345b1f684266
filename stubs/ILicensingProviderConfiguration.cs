// Stand-in for the host program's licensing framework: a provider's configuration and its registry settings.
namespace Garletor.Common.Licensing.Provider.Core
{
    public interface ILicensingProviderConfiguration
    {
        ILicensingProviderRegistry Registry { get; }
    }

    /// <summary>
    /// The licence server settings that a provider keeps in the registry.
    /// </summary>
    public interface ILicensingProviderRegistry
    {
        string LicenseServer { get; set; }

        bool UseLicenseServer { get; set; }

        bool HasWritePermissionToRegistry();
    }
}
