/*
 * Describes how to find a certificate rather than holding one. The find value and find type, plus
 * the store location and store name, match the inputs taken by the framework's X509Store and its
 * Find method.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V174.Model
{
    using System.Security.Cryptography.X509Certificates;

    internal sealed class CertificateSearchCriteria
    {
        public CertificateSearchCriteria(string findValue, X509FindType findType, StoreLocation storeLocation, StoreName storeName)
        {
            this.FindValue = findValue;
            this.FindType = findType;
            this.StoreLocation = storeLocation;
            this.StoreName = storeName;
        }

        public string FindValue { get; private set; }

        public X509FindType FindType { get; private set; }

        public StoreLocation StoreLocation { get; private set; }

        public StoreName StoreName { get; private set; }

        public override string ToString()
        {
            // Produces readable output. A null FindValue prints as empty quotes, because
            // string.Format renders null as empty.
            return string.Format(
                "[Certificate Search Criteria: FindValue='{0}', FindType='{1}', StoreLocation='{2}', StoreName='{3}']",
                this.FindValue,
                this.FindType,
                this.StoreLocation,
                this.StoreName);
        }
    }
}
