using System.Security.Cryptography.X509Certificates;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V163.Model
{
    /// <summary>
    /// Search criteria that can be used to find a certificate in the local certificate store.
    /// </summary>
    internal sealed class CertificateSearchCriteria
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="CertificateSearchCriteria"/> class.
        /// </summary>
        /// <param name="findValue">A value that is to be searched for in the certificate store.</param>
        /// <param name="findType">The type of <paramref name="findValue"/> to be searched for.</param>
        /// <param name="storeLocation">The internal location of the certificate store where the found certificate should be found e.g. will the certificate be in the LocalMachine or CurrentUser store.</param>
        /// <param name="storeName">The actual certificate store containing the certificate to find. If we do not know which certificate store the certificate is in then this number will be what we are searching for e.g. the Personal store.</param>
        public CertificateSearchCriteria(
            string findValue,
            X509FindType findType,
            StoreLocation storeLocation,
            StoreName storeName)
        {
            // Nothing is validated here, so a null or empty find value is only found to be wrong
            // when the store search runs.
            this.FindValue = findValue;
            this.FindType = findType;
            this.StoreLocation = storeLocation;
            this.StoreName = storeName;
        }

        /// <summary>
        /// Gets the find value.
        /// </summary>
        public string FindValue { get; }

        /// <summary>
        /// Gets the find type.
        /// </summary>
        public X509FindType FindType { get; }

        /// <summary>
        /// Gets the store location.
        /// </summary>
        public StoreLocation StoreLocation { get; }

        /// <summary>
        /// Gets the store name.
        /// </summary>
        public StoreName StoreName { get; }

        /// <summary>
        /// Puts all four criteria into one line so log messages can show which certificate lookup
        /// was tried.
        /// </summary>
        public override string ToString()
        {
            return $"[Certificate Search Criteria: FindValue='{this.FindValue}', FindType='{this.FindType}', StoreLocation='{this.StoreLocation}', StoreName='{this.StoreName}']";
        }
    }
}
