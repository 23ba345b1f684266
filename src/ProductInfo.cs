/*
 * Holds the five integers that identify the licensed product: customer number, product ID, and X,
 * Y and Z. No range is checked, and each defaults to 0. This class is separate from
 * Garletor.Core.FileCheck.ProductInfo, which has the same members; the example and the tests
 * import only this namespace.
 */
namespace Garletor.Common.Licensing.Provider.Nalpeiron
{
    /// <summary>
    /// The numbers that identify the licensed product to the file-check library.
    /// </summary>
    public class ProductInfo
    {
        private int _customerNumber;
        private int _productId;
        private int _x;
        private int _y;
        private int _z;

        public int CustomerNumber
        {
            get
            {
                return _customerNumber;
            }
            set
            {
                _customerNumber = value;
            }
        }

        public int ProductId
        {
            get
            {
                return _productId;
            }
            set
            {
                _productId = value;
            }
        }

        /// <summary>
        /// The diagnostics test expects X, Y and Z printed after the product ID and the customer
        /// number, as in "1203 4711 17 29 31".
        /// </summary>
        public int X
        {
            get
            {
                return _x;
            }
            set
            {
                _x = value;
            }
        }

        public int Y
        {
            get
            {
                return _y;
            }
            set
            {
                _y = value;
            }
        }

        public int Z
        {
            get
            {
                return _z;
            }
            set
            {
                _z = value;
            }
        }
    }
}
