namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V161.Model
{
    using System.Security.Cryptography.X509Certificates;

    /// <summary>
    /// The CertificateSearchCriteria class encapsulates a set of X509 certificate search criteria.
    /// </summary>
    internal sealed class CertificateSearchCriteria
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="CertificateSearchCriteria"/> class.
        /// </summary>
        /// <param name="findValue">
        /// The find value.
        /// </param>
        /// <param name="findType">
        /// The find type.
        /// </param>
        /// <param name="storeLocation">
        /// The store location.
        /// </param>
        /// <param name="storeName">
        /// the store name.
        /// </param>
        public CertificateSearchCriteria(string findValue, X509FindType findType, StoreLocation storeLocation, StoreName storeName)
        {
            this.FindValue = findValue;
            this.FindType = findType;
            this.StoreLocation = storeLocation;
            this.StoreName = storeName;
        }

        /// <summary>
        /// Gets the certificate find value.
        /// </summary>
        public string FindValue
        {
            get;
        }

        /// <summary>
        /// Gets the certificate find type.
        /// </summary>
        public X509FindType FindType
        {
            get;
        }

        /// <summary>
        /// Gets the certificate store location.
        /// </summary>
        public StoreLocation StoreLocation
        {
            get;
        }

        /// <summary>
        /// Gets the certificate store name.
        /// </summary>
        public StoreName StoreName
        {
            get;
        }

        /// <summary>
        /// Returns the search criteria in a human-readable format.
        /// </summary>
        /// <returns>
        /// The search criteria in a human-readable format.
        /// </returns>
        public override string ToString()
        {
            // The four values are written in a fixed order. FindValue is shown in quotes even when
            // empty, and a null value appears as ''.
            return string.Format("[Certificate Search Criteria: FindValue='{0}', FindType='{1}', StoreLocation='{2}', StoreName='{3}']", this.FindValue, this.FindType, this.StoreLocation, this.StoreName);
        }
    }
}
