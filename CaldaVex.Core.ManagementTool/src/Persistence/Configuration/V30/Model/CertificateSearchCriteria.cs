/*
 * Bundles the four inputs of an X.509 certificate store lookup: find value, find type, store
 * location and store name. They are get-only properties fixed at construction. ToString turns them
 * into readable text.
 */
using System.Security.Cryptography.X509Certificates;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V30.Model
{
    internal sealed class CertificateSearchCriteria
    {
        public CertificateSearchCriteria(string findValue, X509FindType findType, StoreLocation storeLocation, StoreName storeName)
        {
            FindValue = findValue;
            FindType = findType;
            StoreLocation = storeLocation;
            StoreName = storeName;
        }

        public string FindValue { get; }
        public X509FindType FindType { get; }
        public StoreLocation StoreLocation { get; }
        public StoreName StoreName { get; }

        /// <summary>
        /// Formats all four values, e.g. "[Certificate Search Criteria: FindValue='abc',
        /// FindType='FindByThumbprint', StoreLocation='LocalMachine', StoreName='My']". The enum
        /// values print as their member names.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[Certificate Search Criteria: FindValue='{0}', FindType='{1}', StoreLocation='{2}', StoreName='{3}']", FindValue, FindType, StoreLocation, StoreName);
        }
    }
}
