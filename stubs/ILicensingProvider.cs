// Stand-in for the host program's licensing framework: the provider interface that the host calls.
using System.Collections.Generic;

namespace Garletor.Common.Licensing.Provider.Core
{
    /// <summary>
    /// A licensing provider as the host program sees it.
    /// </summary>
    public interface ILicensingProvider
    {
        string Id { get; }

        string ProviderName { get; }

        ILicensingProviderConfiguration Config { get; }

        bool EnableServerLicensing { get; set; }

        bool UserCanWriteServerName { get; }

        string LicenseServerName { get; set; }

        IList<IProductLicense> GetProducts();

        IProductLicense Activate(string code);

        IProductLicense OfflineActivate(string certificate);

        void Deactivate(string code);

        string OfflineDeactivate(string code);

        string GetInstallationID();

        string GetDiagnosticInfo();
    }
}
