namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V215.Model
{
    using System.Security.Cryptography.X509Certificates;

    /// <summary>
    /// Represents the search criteria in order to find a certificate on the local machine.
    /// </summary>
    internal sealed class CertificateSearchCriteria
    {
        /// <summary>
        /// Holds the four values needed to look up a certificate in a local certificate store. The
        /// constructor stores them as given and does not check them.
        /// </summary>
        public CertificateSearchCriteria(string findValue, X509FindType findType, StoreLocation storeLocation, StoreName storeName)
        {
            this.FindValue = findValue;
            this.FindType = findType;
            this.StoreLocation = storeLocation;
            this.StoreName = storeName;
        }

        /// <summary>
        /// Gets the X509FindValue as a string.
        /// </summary>
        public string FindValue { get; }

        /// <summary>
        /// Gets the X509FindType used for the search criteria, e.g. if it is a public key or subject distinguished name.
        /// </summary>
        public X509FindType FindType { get; }

        /// <summary>
        /// Gets the X509Certificate store location where to search for the certificate.
        /// </summary>
        public StoreLocation StoreLocation { get; }

        /// <summary>
        /// Gets the Windows certificate store name where to search for the certificate.
        /// </summary>
        public StoreName StoreName { get; }

        /// <summary>
        /// Produces a text form of all four values, used to describe the criteria; it performs no
        /// search itself.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[Certificate Search Criteria: FindValue='{0}', FindType='{1}', StoreLocation='{2}', StoreName='{3}']", this.FindValue, this.FindType, this.StoreLocation, this.StoreName);
        }
    }
}
