/*
 * Adapts the FileCheck licensing library to the ILicensingProvider interface. Every operation
 * first builds a FileCheck Product through CreateBaseProduct, which picks unlock, node-locked or
 * network licensing from the configuration and sets UnlockEnabled as a side effect. Callers then
 * read UnlockEnabled to tag the resulting ProductLicense with its "Unlocked" property, so that
 * read must follow the build. GetProductLicense keeps one cached ProductLicense, and the
 * deactivation methods replace that cache with a freshly built one. Library failures are wrapped
 * in the provider-specific exception, and other failures in LicensingProviderException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Garletor.Common.Licensing.Provider.Core;
using Garletor.Common.Licensing.Provider.Core.Exceptions;

namespace Garletor.Common.Licensing.Provider.Nalpeiron
{
    /// <summary>
    /// Nalpeiron licensing provider.
    /// </summary>
    
    internal class LicensingProvider : ILicensingProvider
    {
        /// <summary>
        /// Held for the provider's lifetime; registry, proxy and license-file settings are all read
        /// from it, so a null configuration fails on first use.
        /// </summary>
        private NalpeironProviderConfiguration _config;
        /// <summary>
        /// Cached license returned by GetProductLicense; rebuilt when null or when it holds no
        /// FileCheck product, and replaced after each deactivation.
        /// </summary>
        private ProductLicense _productLicense;
        /// <summary>
        /// Starts true in the constructor; when false, CreateBaseProduct uses node-locked licensing
        /// even if the configuration is not local.
        /// </summary>
        private bool _enableServerLicensing;
        
        public bool EnableServerLicensing
        {
            get
            {
                return _enableServerLicensing;
            }
            set
            {
                _enableServerLicensing = value;
            }
        }

        /// <summary>
        /// Written by CreateBaseProduct each time it runs: true only when the unlock branch
        /// returned a product, false otherwise. Its value therefore describes only the most
        /// recently built product.
        /// </summary>
        private bool _unlockEnabled;
        
        public bool UnlockEnabled
        {
            get
            {
                return _unlockEnabled;
            }
            set
            {
                _unlockEnabled = value;
            }
        }

        public bool UserCanWriteServerName
        {
            get
            {
                return _config.Registry.HasWritePermissionToRegistry();
            }
        }

        /// <summary>
        /// Reads and writes the server name in the configuration's registry settings; the
        /// operations below pass this value to CreateBaseProduct, so a change affects the next
        /// product built.
        /// </summary>
        public string LicenseServerName
        {
            get
            {
                return _config.Registry.LicenseServer;
            }
            set
            {
                _config.Registry.LicenseServer = value;
            }
        }

        public string Id
        {
            get
            {
                return NalpeironProviderConfiguration.DefaultLicensingProviderId;
            }
        }

        public string ProviderName
        {
            get
            {
                return   PluginResources.Plugin_Description;
            }
        }

        public ILicensingProviderConfiguration Config
        {
            get
            {
                return this._config;
            }
        }


        /// <summary>
        /// Wraps the cached license in a one-element list, building it first if needed; a null
        /// license gives null rather than an empty list.
        /// </summary>
        public IList<IProductLicense> GetProducts()
        {
            ProductLicense prod = GetProductLicense();
            if (prod == null) return null; 
            return new List<IProductLicense>() { prod };    
        }

        /// <summary>
        /// Activates online through the configured proxy, then reads the license without consuming
        /// seats or usages. The returned license is not stored in the cache, so GetProductLicense
        /// keeps its earlier value until that is rebuilt.
        /// </summary>
        public IProductLicense Activate(string code)
        {
            Garletor.Core.FileCheck.Product prod = null;
            try
            {
                prod = CreateBaseProduct(_config.Registry.LicenseServer);
                prod.InternetActivate(code, _config.Proxy.Address, _config.Proxy.Port);
                Garletor.Core.FileCheck.License fileCheckLicense = prod.GetLicenseWithoutConsumingSeatsOrUsages();
                ProductLicense product = new ProductLicense(this, prod, fileCheckLicense);
                // UnlockEnabled was just set by CreateBaseProduct, so it reflects the mode of this
                // product.
                product.SetProperty("Unlocked", UnlockEnabled);
                return product;
            }
            catch (Garletor.Core.FileCheck.FileCheckException fce)
            {
                // On failure the partly set-up product is disposed before the exception is
                // wrapped; library errors map to the provider-specific type.
                if (prod != null) prod.Dispose();
                throw new NalpeironLicensingProviderException(StringResources.Nalperion_FailedToCreateProductLicense, fce);
            }
            catch (Exception e)
            {
                if (prod != null) prod.Dispose();
                throw new LicensingProviderException(StringResources.Nalperion_FailedToCreateProductLicense , e);
            }
        }     

        /// <summary>
        /// Same flow as Activate, but applies a certificate obtained offline instead of contacting
        /// the server.
        /// </summary>
        public IProductLicense OfflineActivate(string certificate)
        {
            Garletor.Core.FileCheck.Product prod = null;
            try
            {
                prod = CreateBaseProduct(_config.Registry.LicenseServer);
                prod.Activate(certificate);
                Garletor.Core.FileCheck.License fileCheckLicense = prod.GetLicenseWithoutConsumingSeatsOrUsages();
                ProductLicense product = new ProductLicense(this, prod, fileCheckLicense);
                product.SetProperty("Unlocked", UnlockEnabled);
                return product;
            }
            catch (Garletor.Core.FileCheck.FileCheckException fce)
            {
                if (prod != null) prod.Dispose();
                throw new NalpeironLicensingProviderException(StringResources.Nalperion_FailedToCreateProductLicense, fce);
            }
            catch (Exception e)
            {
                if (prod != null) prod.Dispose();
                throw new LicensingProviderException(StringResources.Nalperion_FailedToCreateProductLicense, e);
            }
        }

        /// <summary>
        /// Deactivates online, then rebuilds the cached license from a new product so later reads
        /// see the deactivated state.
        /// </summary>
        public void Deactivate(string code)
        {
            Garletor.Core.FileCheck.Product prod = null;
            try
            {
                prod = CreateBaseProduct(_config.Registry.LicenseServer);
                prod.InternetDeactivate(code, _config.Proxy.Address, _config.Proxy.Port);
                _productLicense = CreateProductLicense(_config.Registry.LicenseServer);
            }
            catch (Garletor.Core.FileCheck.FileCheckException fce)
            {
                if (prod != null) prod.Dispose();
                throw new NalpeironLicensingProviderException(StringResources.Nalperion_FailedToDeactivateProductLicense, fce);
            }
            catch (Exception e)
            {
                if (prod != null) prod.Dispose();
                throw new LicensingProviderException(StringResources.Nalperion_FailedToDeactivateProductLicense, e);
            }
        }

        /// <summary>
        /// Deactivates without a connection and returns the deactivation certificate code for the
        /// caller to pass on; the cache is rebuilt as in Deactivate.
        /// </summary>
        public string OfflineDeactivate(string code)
        {
            Garletor.Core.FileCheck.Product prod = null;
            try
            {
                prod = CreateBaseProduct(_config.Registry.LicenseServer);
                Garletor.Core.FileCheck.DeactivationCertificateCode decert = prod.Deactivate(code);
                _productLicense = CreateProductLicense(_config.Registry.LicenseServer);
                return decert.Code;
            }
            catch (Garletor.Core.FileCheck.FileCheckException fce)
            {
                if (prod != null) prod.Dispose();
                throw new NalpeironLicensingProviderException(StringResources.Nalperion_FailedToDeactivateProductLicense, fce);
            }
            catch (Exception e)
            {
                if (prod != null) prod.Dispose();
                throw new LicensingProviderException(StringResources.Nalperion_FailedToDeactivateProductLicense, e);
            }
        }

        /// <summary>
        /// Builds a temporary product only to read its installation ID; the finally block disposes
        /// it on success and failure alike.
        /// </summary>
        public string GetInstallationID()
        {
            Garletor.Core.FileCheck.Product prod = null;
            try
            {
                prod = CreateBaseProduct(_config.Registry.LicenseServer);
                return prod.GetInstallationID();
            }
            catch (Garletor.Core.FileCheck.FileCheckException fce)
            {
                throw new NalpeironLicensingProviderException(StringResources.Nalperion_FailedToDetermineInstallationId, fce);
            }
            catch (Exception e)
            {
                throw new LicensingProviderException(StringResources.Nalperion_FailedToDetermineInstallationId, e);
            }
            finally
            {                
                if (prod != null) {
                    prod.Dispose();
                }
            }
        }

        /// <summary>
        /// Server licensing is enabled by default; the configuration is stored as given, without a
        /// null check.
        /// </summary>
        public LicensingProvider(NalpeironProviderConfiguration npc)
        {
            EnableServerLicensing = true;
            _config = npc;
        }

        /// <summary>
        /// Lazy cache: a license whose FileCheckProduct is null is treated as missing and rebuilt.
        /// </summary>
        public ProductLicense GetProductLicense()
        {
            if (_productLicense == null || _productLicense.FileCheckProduct == null)
            {
                _productLicense = CreateProductLicense(_config.Registry.LicenseServer);
            }
            return _productLicense;
        }

        public NalpeironProviderConfiguration GetNalpeironProviderConfiguration()
        {
            return _config;
        }

        /// <summary>
        /// Only FileCheckException is logged, disposed and wrapped here; any other exception, such
        /// as the plain one CreateBaseProduct throws for missing rights, propagates unchanged.
        /// </summary>
        private ProductLicense CreateProductLicense(string serverAddress)
        {
            Garletor.Core.FileCheck.Product prod = null;
            ProductLicense productLicense = null;

            try
            {
                prod = CreateBaseProduct(serverAddress);
                Garletor.Core.FileCheck.License fileCheckLicense = prod.GetLicenseWithoutConsumingSeatsOrUsages();
                productLicense = new ProductLicense(this, prod, fileCheckLicense);
                productLicense.SetProperty("Unlocked", UnlockEnabled);
            }
            catch (Garletor.Core.FileCheck.FileCheckException fce)
            {
                Core.MessageLog.DefaultLog.Error(fce);
                if (prod != null) prod.Dispose();
                throw new NalpeironLicensingProviderException(StringResources.Nalperion_FailedToCreateProductLicense, fce);
            }



            return productLicense;
        }



        /// <summary>
        /// Chooses the licensing mode in priority order. Unlock mode wins when its settings exist
        /// and its DLL file is on disk; if building that product throws, the error is logged and
        /// the method falls through. Otherwise node-locked licensing is used for a local
        /// configuration or when server licensing is disabled, and network licensing in every other
        /// case.
        /// </summary>
        private Garletor.Core.FileCheck.Product CreateBaseProduct(string serverAddress)
        {
            Garletor.Core.FileCheck.Product sdlproduct;

            // Check for Unlock mode
            if (_config.NodeUnlockLicenseInfo != null && File.Exists(_config.NodeUnlockLicenseInfo.FileCheckDllPath))
            {
                try
                {
                    // Set before construction; if construction throws, the reset below clears it
                    // again.
                    this.UnlockEnabled = true;
                    Garletor.Core.FileCheck.NodeLockFileCheck nodelockfc = new Garletor.Core.FileCheck.NodeLockFileCheck(_config.NodeUnlockLicenseInfo.FileCheckDllPath,
                        _config.NodeUnlockLicenseInfo.ValidateCertificate);

                    sdlproduct = new Garletor.Core.FileCheck.Product(nodelockfc, _config.NodeUnlockLicenseInfo.ProductInfo.GetFileCheckProductInfo());
                    return sdlproduct;
                }
                catch (Exception e)
                {
                    Core.MessageLog.DefaultLog.Error("License Error", e);
                }
            }

            this.UnlockEnabled = false;

            if (_config.IsLocal() || !EnableServerLicensing)
            {
                Garletor.Core.FileCheck.NodeLockFileCheck nodelockfc = new Garletor.Core.FileCheck.NodeLockFileCheck(_config.NodeLockedLicenseInfo.FileCheckDllPath);
                sdlproduct = new Garletor.Core.FileCheck.Product(nodelockfc, _config.NodeLockedLicenseInfo.ProductInfo.GetFileCheckProductInfo());
            }
            else
            {
                try
                {
                    // A user without registry write rights may only use the server name
                    // Helper.GetServerName returns; for example, requesting "srvB" while that name
                    // is "srvA" throws.
                    if (!Helper.UserCanWriteRegistry() && serverAddress != Helper.GetServerName())
                    {
                        throw new Exception("REQUIRE_ELEVATED_RIGHTS");
                    }
                    Garletor.Core.FileCheck.NetworkFileCheck networkfc = null;
                    // With write rights the requested server is passed to the library; without
                    // them null is passed, and by the check above the requested name then matches
                    // Helper.GetServerName.
                    if (Helper.UserCanWriteRegistry())
                    {
                        networkfc = new Garletor.Core.FileCheck.NetworkFileCheck(_config.NetworkLicenseInfo.FileCheckDllPath, serverAddress);
                    }
                    else
                    {
                        networkfc = new Garletor.Core.FileCheck.NetworkFileCheck(_config.NetworkLicenseInfo.FileCheckDllPath, null);
                    }
                    sdlproduct = new Garletor.Core.FileCheck.Product(networkfc, _config.NetworkLicenseInfo.ProductInfo.GetFileCheckProductInfo());
                }
                catch
                {
                    // Any failure in network setup turns the registry's server-licensing flag off
                    // before rethrowing, so the diagnostics report then omits the server line.
                    Config.Registry.UseLicenseServer = false;
                    throw;
                }
            }

            return sdlproduct;
        }

        /// <summary>
        /// Builds a text report from the cached license. Any exception inside the try is appended
        /// as an entry instead of being thrown, and the end marker is appended in every case.
        /// </summary>
        public string GetDiagnosticInfo()
        {
            StringBuilder sb = new StringBuilder();
            try
            {

                _productLicense = GetProductLicense();
                int versionDLL = _productLicense.FileCheckProduct.ReturnDLLVersion();
                int versionService = _productLicense.FileCheckProduct.ReturnServiceVersion();

                sb.AppendFormat(StringResources.LicensingDiagnostics_ComputerId, _productLicense.FileCheckProduct.GetComputerID(), Environment.NewLine);
                sb.AppendFormat(StringResources.LicensingDiagnostics_InstallationId, _productLicense.FileCheckProduct.GetInstallationID() , Environment.NewLine );
                // A version of 0 is shown as [N/A]; other values are reformatted as dotted digits,
                // e.g. 1234 becomes 1.2.3.4.
                sb.AppendFormat(StringResources.LicensingDiagnostics_ServiceVersion, (versionService == 0) ? "[N/A]" : ReformatVersionNumber(versionService.ToString()), Environment.NewLine );
                sb.AppendFormat(StringResources.LicensingDiagnostics_FileCheckDll, (versionDLL == 0) ? "[N/A]" : ReformatVersionNumber(versionDLL.ToString()),  Environment.NewLine);
                sb.AppendFormat(StringResources.LicensingDiagnostics_UsesCert, _productLicense.FileCheckProduct.UsesLicenseCertificate, Environment.NewLine);
                if (_config.Registry.UseLicenseServer)
                sb.AppendFormat(StringResources.LicensingDiagnostics_UsingLicenseServer, _config.Registry.LicenseServer, Environment.NewLine);
                sb.AppendFormat(StringResources.LicensingDiagnostics_ProductInfo, 
                    _productLicense.FileCheckProduct.ProductInfo.ProductId, 
                    _productLicense.FileCheckProduct.ProductInfo.CustomerNumber, 
                    _productLicense.FileCheckProduct.ProductInfo.X, 
                    _productLicense.FileCheckProduct.ProductInfo.Y, 
                    _productLicense.FileCheckProduct.ProductInfo.Z,
                    Environment.NewLine);

                // Without a license object only the no-license message is written.
                if (_productLicense.FileCheckLicense != null)
                {
                    sb.AppendFormat(StringResources.LicensingDiagnostics_LicenseStatus, _productLicense.FileCheckLicense.Authorize(), Environment.NewLine);
                    sb.AppendFormat(StringResources.LicensingDiagnostics_LicenseMode,  _productLicense.FileCheckLicense.Mode, Environment.NewLine );
                    sb.AppendFormat(StringResources.LicensingDiagnostics_LicenseModeDetails,  _productLicense.FileCheckLicense.ModeDetails, Environment.NewLine );
                    if (!String.IsNullOrEmpty(_productLicense.FileCheckLicense.GetHostName()))
                        sb.AppendFormat(StringResources.LicensingDiagnostics_ActivationServer, 
                                        _productLicense.FileCheckLicense.GetHostName(), 
                                        Environment.NewLine );

                    // The expiration date is optional: if reading it throws, the line is skipped
                    // and the report continues.
                    try
                    {
                        DateTime expirationDate = _productLicense.FileCheckLicense.GetDemoExpirationDate();
                        sb.AppendFormat(StringResources.LicensingDiagnostics_LicenseModeDetails, expirationDate.ToLongDateString(), Environment.NewLine);
                    }
                    catch (Exception)
                    { }

                }
                else
                {
                    sb.AppendFormat(StringResources.LicensingDiagnostics_NoLicense, Environment.NewLine);
                }
            }
            catch (Exception e)
            {
                sb.AppendFormat(StringResources.LicensingDiagnostics_Exception, e);
            }
            sb.AppendFormat(StringResources.LicensingDiagnostics_End, Environment.NewLine);
            return sb.ToString();
  
        }

        private string ReformatVersionNumber(string parmInput)
        {
            string strReturn = "";
            for (int i = 0; i < parmInput.Length; i++)
            {
                if (strReturn != "")
                {
                    strReturn = strReturn + ".";
                }
                strReturn = strReturn + parmInput.Substring(i, 1);
            }
            return strReturn;
        }
    }
}
