/*
 * Immutable description of how to find one X.509 certificate: which store name and location to
 * open, and what find type and value to search by. These are the inputs that X509Store and its
 * Find method take.
 */
using System.Security.Cryptography.X509Certificates;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V192.Model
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

        /// <summary>
        /// Enum values print by name. For example, value 'AB12', FindByThumbprint, LocalMachine, My
        /// gives [Certificate Search Criteria: FindValue='AB12', FindType='FindByThumbprint',
        /// StoreLocation='LocalMachine', StoreName='My'].
        /// </summary>
        public override string ToString() => $"[Certificate Search Criteria: FindValue='{this.FindValue}', FindType='{this.FindType}', StoreLocation='{this.StoreLocation}', StoreName='{this.StoreName}']";
    }
}
