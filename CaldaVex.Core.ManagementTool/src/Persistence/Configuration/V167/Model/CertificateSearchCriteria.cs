/*
 * Bundles the four values needed to look up an X.509 certificate in a certificate store: the value
 * to match, how to match it, and which store and location to search. All four are fixed at
 * construction and can't be changed afterwards.
 */
using System.Security.Cryptography.X509Certificates;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V167.Model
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
        /// Renders all four values for logs and messages. With FindValue "abc", FindBySubjectName,
        /// LocalMachine and My, the result is "[Certificate Search Criteria: FindValue='abc',
        /// FindType='FindBySubjectName', StoreLocation='LocalMachine', StoreName='My']". A null
        /// FindValue renders as ''.
        /// </summary>
        public override string ToString()
        {
            return $"[Certificate Search Criteria: FindValue='{FindValue}', FindType='{FindType}', " +
                   $"StoreLocation='{StoreLocation}', StoreName='{StoreName}']";
        }
    }
}
