// Stand-in for the maker's file-check licensing library: the code that an offline deactivation produces.
namespace Garletor.Core.FileCheck
{
    public class DeactivationCertificateCode
    {
        private readonly string _code;

        public DeactivationCertificateCode(string code)
        {
            _code = code;
        }

        public string Code
        {
            get
            {
                return _code;
            }
        }
    }
}
