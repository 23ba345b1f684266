// Stand-in for the host program's licensing framework: a product licence handed to the host.
namespace Garletor.Common.Licensing.Provider.Core
{
    public interface IProductLicense
    {
        /// <summary>
        /// Returns the named value, or null when it is not set.
        /// </summary>
        object GetProperty(string name);
    }
}
