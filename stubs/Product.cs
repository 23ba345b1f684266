// Stand-in for the maker's file-check licensing library: a licensed product.
// Activation and deactivation go through a licence server that is not here, so each is refused,
// whatever the code or certificate. No licensing service runs on this computer either.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Garletor.Core.FileCheck
{
    public class Product : IDisposable
    {
        private const string Refused = "The licence server refused the request: it cannot be reached from this computer.";

        private readonly FileCheckBase _fileCheck;
        private readonly ProductInfo _productInfo;

        public Product(FileCheckBase fileCheck, ProductInfo productInfo)
        {
            _fileCheck = fileCheck;
            _productInfo = productInfo;
        }

        public ProductInfo ProductInfo
        {
            get
            {
                return _productInfo;
            }
        }

        public bool UsesLicenseCertificate
        {
            get
            {
                return _fileCheck.ValidateCertificate;
            }
        }

        public void InternetActivate(string code, string proxyAddress, int proxyPort)
        {
            throw new FileCheckException(Refused);
        }

        public void Activate(string certificate)
        {
            throw new FileCheckException(Refused);
        }

        public void InternetDeactivate(string code, string proxyAddress, int proxyPort)
        {
            throw new FileCheckException(Refused);
        }

        public DeactivationCertificateCode Deactivate(string code)
        {
            throw new FileCheckException(Refused);
        }

        public License GetLicenseWithoutConsumingSeatsOrUsages()
        {
            return _fileCheck.ReadLicense();
        }

        public string GetComputerID()
        {
            return Hash(Environment.MachineName);
        }

        public string GetInstallationID()
        {
            return Hash(String.Join("|", GetComputerID(), _productInfo.CustomerNumber, _productInfo.ProductId,
                _productInfo.X, _productInfo.Y, _productInfo.Z));
        }

        /// <summary>
        /// This assembly's version as digits: 1.0.0.0 gives 1000.
        /// </summary>
        public int ReturnDLLVersion()
        {
            return Int32.Parse(typeof(Product).Assembly.GetName().Version.ToString().Replace(".", ""));
        }

        /// <summary>
        /// 0, as no licensing service runs here.
        /// </summary>
        public int ReturnServiceVersion()
        {
            return 0;
        }

        public void Dispose()
        {
        }

        private static string Hash(string text)
        {
            using (SHA1 sha = SHA1.Create())
            {
                byte[] digest = sha.ComputeHash(Encoding.UTF8.GetBytes(text));
                return BitConverter.ToString(digest, 0, 8).Replace("-", "");
            }
        }
    }
}
