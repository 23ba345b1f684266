/*
 * Drives the provider only through LicensingProviderFactory and ILicensingProvider, with a fresh
 * configuration in each test. Each test gets a temp path for the unlock file-check DLL; only the
 * test that wants unlock mode writes that file, and Dispose deletes it. CreateProvider also writes
 * the server name and the UseLicenseServer flag to the HKEY_LOCAL_MACHINE key, so the tests need
 * write rights there and see each other's writes. The refusal tests rely on the file-check library
 * used here refusing every activation and deactivation, and on its network check always throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Garletor.Common.Licensing.Provider.Core;
using Garletor.Common.Licensing.Provider.Nalpeiron;
using Xunit;

namespace Garletor.Common.Licensing.Provider.Nalpeiron.Tests
{
    /// <summary>
    /// Every job through the factory, as the host joins it. The tests share the provider's registry
    /// key, so they stay in this one class and do not run in parallel.
    /// </summary>
    public class LicensingProviderTests : IDisposable
    {
        /// <summary>
        /// A new Guid gives a name that does not exist yet, so unlock mode stays off unless a test
        /// writes the file.
        /// </summary>
        private readonly string _unlockDllPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dll");

        public void Dispose()
        {
            // File.Delete does not throw when the file is missing, so tests that never create it
            // still dispose cleanly.
            File.Delete(_unlockDllPath);
        }

        private ILicensingProvider CreateProvider(bool useLicenseServer, int productId = 1203)
        {
            // The productId parameter lets one test change a single number, 1204 against the
            // default 1203.
            ProductInfo productInfo = new ProductInfo { CustomerNumber = 4711, ProductId = productId, X = 17, Y = 29, Z = 31 };
            ILicensingProvider provider = LicensingProviderFactory.Create(new NalpeironProviderConfiguration
            {
                NodeUnlockLicenseInfo = new LicenseInfo { FileCheckDllPath = _unlockDllPath, ProductInfo = productInfo },
                NodeLockedLicenseInfo = new LicenseInfo { FileCheckDllPath = "NodeLockFileCheck.dll", ProductInfo = productInfo },
                NetworkLicenseInfo = new LicenseInfo { FileCheckDllPath = "NetworkFileCheck.dll", ProductInfo = productInfo }
            });
            // This goes through the provider into the shared registry key; the refusal message of
            // the network check names this server.
            provider.LicenseServerName = "licence-server.test";
            // Per the tests, true sends GetProducts through the network check, which throws here.
            provider.Config.Registry.UseLicenseServer = useLicenseServer;
            return provider;
        }

        private static IProductLicense SingleProduct(ILicensingProvider provider)
        {
            IList<IProductLicense> products = provider.GetProducts();
            // This fails unless exactly one product comes back, so each mode is expected to yield
            // a single licence.
            Assert.Single(products);
            return products[0];
        }

        [Fact]
        public void GetProducts_ListsNodeLockedLicenseByDefault()
        {
            // With no unlock file and no licence server, the node-locked licence is expected,
            // reported as not unlocked.
            Assert.Equal(false, SingleProduct(CreateProvider(false)).GetProperty("Unlocked"));
        }

        [Fact]
        public void GetProducts_UnlockFilePresent_ListsUnlockedLicense()
        {
            // An empty file is enough, because only the file's existence matters.
            File.WriteAllText(_unlockDllPath, "");

            Assert.Equal(true, SingleProduct(CreateProvider(false)).GetProperty("Unlocked"));
        }

        [Fact]
        public void GetProducts_LicenseServerRefuses_ThrowsNamingTheServer()
        {
            ILicensingProvider provider = CreateProvider(true);

            Exception e = Assert.Throws<NalpeironLicensingProviderException>(() => provider.GetProducts());
            // The expected text is the provider's prefix, with {0} filled by the
            // FileCheckException message through String.Format in LicensingProviderException.
            Assert.Equal("Failed to create product license: The licence server 'licence-server.test' refused the request.", e.Message);
        }

        [Fact]
        public void GetProducts_ServerLicensingDisabled_ListsNodeLockedLicense()
        {
            ILicensingProvider provider = CreateProvider(true);
            // Turning this off overrides the registry flag: the node-locked licence is listed even
            // though UseLicenseServer is true.
            provider.EnableServerLicensing = false;

            Assert.Equal(false, SingleProduct(provider).GetProperty("Unlocked"));
        }

        [Fact]
        public void Activate_IsRefusedByTheFileCheckLibrary()
        {
            AssertRefused("Failed to create product license: ", provider => provider.Activate("ACTIVATION-CODE"));
        }

        [Fact]
        public void OfflineActivate_IsRefusedByTheFileCheckLibrary()
        {
            AssertRefused("Failed to create product license: ", provider => provider.OfflineActivate("CERTIFICATE"));
        }

        [Fact]
        public void Deactivate_IsRefusedByTheFileCheckLibrary()
        {
            AssertRefused("Failed to deactivate product license: ", provider => provider.Deactivate("ACTIVATION-CODE"));
        }

        [Fact]
        public void OfflineDeactivate_IsRefusedByTheFileCheckLibrary()
        {
            AssertRefused("Failed to deactivate product license: ", provider => provider.OfflineDeactivate("ACTIVATION-CODE"));
        }

        /// <summary>
        /// Uses a local provider and checks only the start of the message, because the refusal text
        /// continues after the colon.
        /// </summary>
        private void AssertRefused(string messageStart, Action<ILicensingProvider> job)
        {
            ILicensingProvider provider = CreateProvider(false);

            Exception e = Assert.Throws<NalpeironLicensingProviderException>(() => job(provider));
            Assert.StartsWith(messageStart + "The licence server refused the request", e.Message);
        }

        [Fact]
        public void GetInstallationID_DependsOnTheProduct()
        {
            string installationId = CreateProvider(false).GetInstallationID();

            Assert.Equal(installationId, CreateProvider(false).GetInstallationID());
            // The same inputs give the same ID across provider instances on this machine, while
            // product ID 1204 instead of 1203 changes it.
            Assert.NotEqual(installationId, CreateProvider(false, 1204).GetInstallationID());
        }

        [Fact]
        public void GetDiagnosticInfo_ReportsTheLicense()
        {
            ILicensingProvider provider = CreateProvider(false);

            string report = provider.GetDiagnosticInfo();

            string nl = Environment.NewLine;
            Assert.Contains("InstallationID: " + provider.GetInstallationID() + nl, report);
            // Fixes the order and wording of these report lines: the product line puts the product
            // ID before the customer number, and the mode is the one the node-locked check
            // reports.
            Assert.Contains("Provider Version: [N/A]" + nl + "File Check Library: 1.0.0.0" + nl + "Uses Certificate: False" + nl
                + "Product Info: 1203 4711 17 29 31" + nl + "License Status: False" + nl + "License Mode: NodeLock" + nl, report);
            // With no licence server in use, the report leaves out the server line.
            Assert.DoesNotContain("Using License Server", report);
            Assert.EndsWith("[End Licensing Diagnostics]" + nl, report);
        }

        [Fact]
        public void GetDiagnosticInfo_LicenseServerRefuses_ReportsTheException()
        {
            string report = CreateProvider(true).GetDiagnosticInfo();

            // When reading the licence fails, the report opens with the exception text instead of
            // the call throwing, and it still ends with the end marker.
            Assert.StartsWith("An exception occurred during licensing diagnostics:", report);
            Assert.Contains("The licence server 'licence-server.test' refused the request.", report);
            Assert.EndsWith("[End Licensing Diagnostics]" + Environment.NewLine, report);
        }

        [Fact]
        public void LicenseServerName_IsKeptInTheRegistry()
        {
            ILicensingProvider provider = CreateProvider(false);

            provider.LicenseServerName = "other-server.test";

            // This needs the test process to be able to create the provider's HKEY_LOCAL_MACHINE
            // key.
            Assert.True(provider.UserCanWriteServerName);
            // A new configuration has its own registry object yet reads the same value, which
            // shows the name lives in the registry rather than in the provider instance.
            Assert.Equal("other-server.test", new NalpeironProviderConfiguration().Registry.LicenseServer);
        }
    }
}
