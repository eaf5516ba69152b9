/*
 * Immutable set of values for finding an X.509 certificate in a store: the value to match, how to
 * match it, and which store location and name to search.
 */
using System.Security.Cryptography.X509Certificates;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V29.Model
{
    internal sealed class CertificateSearchCriteria
    {
        public CertificateSearchCriteria(string findValue, X509FindType findType, StoreLocation storeLocation, StoreName storeName)
        {
            this.FindValue = findValue;
            this.FindType = findType;
            this.StoreLocation = storeLocation;
            this.StoreName = storeName;
        }

        public string FindValue { get; }
        public X509FindType FindType { get; }
        public StoreLocation StoreLocation { get; }
        public StoreName StoreName { get; }

        public override string ToString()
        {
            // Enum values print by their names, and a null FindValue prints as an empty string
            // between the quotes.
            return string.Format("[Certificate Search Criteria: FindValue='{0}', FindType='{1}', StoreLocation='{2}', StoreName='{3}']", this.FindValue, this.FindType, this.StoreLocation, this.StoreName);
        }
    }
}
