/*
 * Describes how to locate an X.509 certificate: a value to match, which certificate field that
 * value is matched against, and which store location and store name to search. It only holds these
 * four values and formats them into a single bracketed line in ToString.
 */
using System.Security.Cryptography.X509Certificates;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V193.Model
{
    internal sealed class CertificateSearchCriteria
    {
        public CertificateSearchCriteria(
            string findValue,
            X509FindType findType,
            StoreLocation storeLocation,
            StoreName storeName)
        {
            this.FindValue = findValue;
            this.FindType = findType;
            this.StoreLocation = storeLocation;
            this.StoreName = storeName;
        }

        public string FindValue
        {
            get;
        }

        public X509FindType FindType
        {
            get;
        }

        public StoreLocation StoreLocation
        {
            get;
        }

        public StoreName StoreName
        {
            get;
        }

        public override string ToString()
        {
            // Example: thumbprint AB12, FindByThumbprint, LocalMachine and My give "[Certificate
            // Search Criteria: FindValue='AB12', FindType='FindByThumbprint',
            // StoreLocation='LocalMachine', StoreName='My']"; a null FindValue prints as empty
            // quotes.
            return $"[Certificate Search Criteria: FindValue='{this.FindValue}', FindType='{this.FindType}', StoreLocation='{this.StoreLocation}', StoreName='{this.StoreName}']";            
        }
    }
}
