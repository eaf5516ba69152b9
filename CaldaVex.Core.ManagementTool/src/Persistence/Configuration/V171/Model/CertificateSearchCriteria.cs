/*
 * Describes how to find one X.509 certificate: a find value and find type within a given store
 * location and store name. The get-only properties are fixed at construction, and no argument is
 * checked.
 */
using System.Security.Cryptography.X509Certificates;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V171.Model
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
        /// Formats all four values for log and error text; a null FindValue prints as empty quotes.
        /// </summary>
        public override string ToString()
        {
            return $"[Certificate Search Criteria: FindValue='{FindValue}', FindType='{FindType}', StoreLocation='{StoreLocation}', StoreName='{StoreName}']";
        }
    }
}
