/*
 * Immutable description of how to find an X.509 certificate: the value to match, the X509FindType
 * that says how to match it, and the store location and store name to search. ToString renders all
 * four values for display, and a null FindValue comes out as empty.
 */
using System.Security.Cryptography.X509Certificates;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V214.Model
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
            return string.Format("[Certificate Search Criteria: FindValue='{0}', FindType='{1}', StoreLocation='{2}', StoreName='{3}']", FindValue, FindType, StoreLocation, StoreName);
        }
    }
}
