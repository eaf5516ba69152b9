using System.Security.Cryptography.X509Certificates;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V310.Model
{
    /// <summary>
    /// Defines how to search for a certificate.
    /// </summary>
    internal sealed class CertificateSearchCriteria
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CertificateSearchCriteria"/> class.
        /// </summary>
        /// <param name="findValue">Value to search for.</param>
        /// <param name="findType">How to search for it.</param>
        /// <param name="storeLocation">Where the certificate is stored.</param>
        /// <param name="storeName">The name of the store that the certificate is stored in.</param>
        public CertificateSearchCriteria(
            string findValue,
            X509FindType findType,
            StoreLocation storeLocation,
            StoreName storeName)
        {
            // Holds no certificate itself; it only describes how to find one in an X509Store.
            // Nothing here checks that a match exists.
            this.FindValue = findValue;
            this.FindType = findType;
            this.StoreLocation = storeLocation;
            this.StoreName = storeName;
        }

        /// <summary>
        /// Gets the value to search for.
        /// </summary>
        public string FindValue { get; }

        /// <summary>
        /// Gets how to find the certificate.
        /// </summary>
        public X509FindType FindType { get; }

        /// <summary>
        /// Gets the store location to look in.
        /// </summary>
        public StoreLocation StoreLocation { get; }

        /// <summary>
        /// Gets the store name to look in.
        /// </summary>
        public StoreName StoreName { get; }

        /// <summary>
        /// Returns a <see cref="string" /> description of this instance.
        /// </summary>
        public override string ToString()
        {
            // This is the text that appears when the criteria are logged or put in a message.
            // FindValue appears verbatim inside the quotes.
            return string.Format(
                "[Certificate Search Criteria: FindValue='{0}', FindType='{1}', StoreLocation='{2}', StoreName='{3}']",
                this.FindValue, this.FindType, this.StoreLocation, this.StoreName);
        }
    }
}
