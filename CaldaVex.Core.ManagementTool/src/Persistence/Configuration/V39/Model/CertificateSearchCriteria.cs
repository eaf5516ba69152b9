using System.Security.Cryptography.X509Certificates;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V39.Model
{
    /// <summary>
    /// Groups the certificate location as values (store name, in store, search criteria).
    /// </summary>
    internal sealed class CertificateSearchCriteria
    {
        /// <summary>
        /// No argument is checked, so a null find value is kept as it is.
        /// </summary>
        public CertificateSearchCriteria(
            string findValue,
            X509FindType findType,
            StoreLocation storeLocation,
            StoreName storeName)
        {
            FindValue = findValue;
            FindType = findType;
            StoreLocation = storeLocation;
            StoreName = storeName;
        }

        #region Mandatory Properties

        /// <summary>
        /// The value used for searching the specified certificate <see cref="StoreName"/>.
        /// </summary>
        public string FindValue
        {
            get;
        }

        /// <summary>
        /// The strategy to use when searching for a certificate.
        /// </summary>
        public X509FindType FindType
        {
            get;
        }

        /// <summary>
        /// The store in which the certificate resides.
        /// </summary>
        public StoreLocation StoreLocation
        {
            get;
        }

        /// <summary>
        /// The store from which the search our certificate.
        /// </summary>
        public StoreName StoreName
        {
            get;
        }

        /// <summary>
        /// Used to show the search criteria in text; it contains all four values.
        /// </summary>
        public override string ToString()
        {
            return $"[Certificate Search Criteria: FindValue='{FindValue}', FindType='{FindType}', StoreLocation='{StoreLocation}', StoreName='{StoreName}']";
        }

        #endregion
    }
}
