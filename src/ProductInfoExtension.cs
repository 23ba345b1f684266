/*
 * Copies the customer number, product ID and the X, Y and Z fields from a configuration
 * ProductInfo into a new FileCheck library ProductInfo.
 */
namespace Garletor.Common.Licensing.Provider.Nalpeiron
{
    internal static class ProductInfoExtension
    {
        public static Garletor.Core.FileCheck.ProductInfo GetFileCheckProductInfo(this ProductInfo pi)
        {
            return new Garletor.Core.FileCheck.ProductInfo()
            {
                CustomerNumber = pi.CustomerNumber,
                ProductId = pi.ProductId,
                X = pi.X,
                Y = pi.Y,
                Z = pi.Z
            };
        }
    }
}
