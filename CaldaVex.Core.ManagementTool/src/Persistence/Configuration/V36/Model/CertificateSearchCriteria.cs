using System;
using System.Security.Cryptography.X509Certificates;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V36.Model {
    /// <summary>
    /// Contains criteria for searching the certificate stores on a machine.
    /// </summary>
    internal sealed class CertificateSearchCriteria {
        /// <summary>
        /// Initialises a new instance of the <see cref="CertificateSearchCriteria"/> class.
        /// </summary>
        /// <param name="findValue">A value to find based upon the findType parameter.</param>
        /// <param name="findType">The type of X509 search to perform.</param>
        /// <param name="storeLocation">The location of the certificate store to search.</param>
        /// <param name="storeName">The name of the store to search within the storeLocation.</param>
        public CertificateSearchCriteria(string findValue, X509FindType findType, StoreLocation storeLocation, StoreName storeName) {
            // FindValue is interpreted according to FindType. For example, FindByThumbprint
            // expects a thumbprint string.
            this.FindValue = findValue;
            this.FindType = findType;
            this.StoreLocation = storeLocation;
            this.StoreName = storeName;
        }

        /// <summary>
        /// Gets a value to find based upon the findType parameter.
        /// </summary>
        public string FindValue { get; }

        /// <summary>
        /// Gets the type of X509 search to perform.
        /// </summary>
        public X509FindType FindType { get; }

        /// <summary>
        /// Gets the location of the certificate store to search.
        /// </summary>
        public StoreLocation StoreLocation { get; }

        /// <summary>
        /// Gets the name of the store to search within the storeLocation.
        /// </summary>
        public StoreName StoreName { get; }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString() {
            // Used for diagnostics. A null FindValue appears as empty quotes.
            return string.Format("[Certificate Search Criteria: FindValue='{0}', FindType='{1}', StoreLocation='{2}', StoreName='{3}']", this.FindValue, this.FindType, this.StoreLocation, this.StoreName);
        }
    }
}
