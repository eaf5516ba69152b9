/*
 * Immutable description of how to look up an X.509 certificate: a find value and find type, plus
 * the store location and store name, all fixed by the constructor. ToString renders every field
 * for log and error text.
 */
using System.Security.Cryptography.X509Certificates;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V213.Model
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
            // Enums print by member name, for example FindByThumbprint, LocalMachine and My, and a
            // null FindValue prints as empty quotes.
            return string.Format(
                "[Certificate Search Criteria: FindValue='{0}', FindType='{1}', StoreLocation='{2}', StoreName='{3}']",
                this.FindValue,
                this.FindType,
                this.StoreLocation,
                this.StoreName);
        }
    }
}
