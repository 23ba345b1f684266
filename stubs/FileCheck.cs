// Stand-in for the maker's file-check licensing library: the file checks that a product is built on.
// It loads no file; the path is only kept.
namespace Garletor.Core.FileCheck
{
    /// <summary>
    /// The kind of file check that a product reads its licence through.
    /// </summary>
    public abstract class FileCheckBase
    {
        private readonly string _fileCheckDllPath;

        protected FileCheckBase(string fileCheckDllPath)
        {
            _fileCheckDllPath = fileCheckDllPath;
        }

        public string FileCheckDllPath
        {
            get
            {
                return _fileCheckDllPath;
            }
        }

        internal virtual bool ValidateCertificate
        {
            get
            {
                return false;
            }
        }

        internal abstract License ReadLicense();
    }

    /// <summary>
    /// Node-locked file check: the licence lives on this computer, and none is activated here.
    /// </summary>
    public class NodeLockFileCheck : FileCheckBase
    {
        private readonly bool _validateCertificate;

        public NodeLockFileCheck(string fileCheckDllPath)
            : this(fileCheckDllPath, false)
        {
        }

        public NodeLockFileCheck(string fileCheckDllPath, bool validateCertificate)
            : base(fileCheckDllPath)
        {
            _validateCertificate = validateCertificate;
        }

        internal override bool ValidateCertificate
        {
            get
            {
                return _validateCertificate;
            }
        }

        internal override License ReadLicense()
        {
            return new License("NodeLock");
        }
    }

    /// <summary>
    /// Network file check: the licence comes from a licence server, and none can be reached here.
    /// </summary>
    public class NetworkFileCheck : FileCheckBase
    {
        private readonly string _serverAddress;

        public NetworkFileCheck(string fileCheckDllPath, string serverAddress)
            : base(fileCheckDllPath)
        {
            _serverAddress = serverAddress;
        }

        internal override License ReadLicense()
        {
            throw new FileCheckException("The licence server '" + _serverAddress + "' refused the request.");
        }
    }
}
