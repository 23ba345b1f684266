/*
 * Holds, for one licensing mode, the file-check library path, whether certificates are validated,
 * and the product numbers. The setters check nothing, so a null path or product passes through as
 * given.
 */
namespace Garletor.Common.Licensing.Provider.Nalpeiron
{
    /// <summary>
    /// What one licensing mode (unlock, node-locked or network) needs to build its file-check product.
    /// </summary>
    public class LicenseInfo
    {
        private string _fileCheckDllPath;
        /// <summary>
        /// Defaults to false; the example sets it only for unlock mode.
        /// </summary>
        private bool _validateCertificate;
        private ProductInfo _productInfo;

        /// <summary>
        /// Used as written, so a relative path depends on the current directory.
        /// </summary>
        public string FileCheckDllPath
        {
            get
            {
                return _fileCheckDllPath;
            }
            set
            {
                _fileCheckDllPath = value;
            }
        }

        public bool ValidateCertificate
        {
            get
            {
                return _validateCertificate;
            }
            set
            {
                _validateCertificate = value;
            }
        }

        public ProductInfo ProductInfo
        {
            get
            {
                return _productInfo;
            }
            set
            {
                _productInfo = value;
            }
        }
    }
}
