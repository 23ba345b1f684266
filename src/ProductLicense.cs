/*
 * Wraps, for the host, the file-check product and the licence read from it, plus a name-to-value
 * bag that the host reads through GetProperty. The tests and the example read an "Unlocked" flag
 * from this bag.
 */
using System.Collections.Generic;
using Garletor.Common.Licensing.Provider.Core;

namespace Garletor.Common.Licensing.Provider.Nalpeiron
{
    /// <summary>
    /// A product licence handed to the host: the file-check product and licence behind it, and the
    /// named values that the provider sets on it.
    /// </summary>
    internal class ProductLicense : IProductLicense
    {
        private readonly Garletor.Core.FileCheck.Product _fileCheckProduct;
        private readonly Garletor.Core.FileCheck.License _fileCheckLicense;
        /// <summary>
        /// Uses the default comparer, so names are case-sensitive: "Unlocked" and "unlocked" are
        /// different entries.
        /// </summary>
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

        public ProductLicense(LicensingProvider provider, Garletor.Core.FileCheck.Product fileCheckProduct,
            Garletor.Core.FileCheck.License fileCheckLicense)
        {
            _fileCheckProduct = fileCheckProduct;
            _fileCheckLicense = fileCheckLicense;
        }

        public Garletor.Core.FileCheck.Product FileCheckProduct
        {
            get
            {
                return _fileCheckProduct;
            }
        }

        public Garletor.Core.FileCheck.License FileCheckLicense
        {
            get
            {
                return _fileCheckLicense;
            }
        }

        public void SetProperty(string name, object value)
        {
            // Assignment through the indexer replaces an existing value, where Add would throw on
            // a duplicate name. A null name throws ArgumentNullException.
            _properties[name] = value;
        }

        public object GetProperty(string name)
        {
            object value;
            // A stored null and a name that was never set both come back as null.
            return _properties.TryGetValue(name, out value) ? value : null;
        }
    }
}
