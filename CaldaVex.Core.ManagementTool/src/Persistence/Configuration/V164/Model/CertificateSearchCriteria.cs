/*
 * Describes how to locate an X.509 certificate: a find value matched by an X509FindType inside the
 * store named by StoreLocation and StoreName. All four properties are get-only, so an instance
 * cannot change after it is constructed.
 */
using System.Security.Cryptography.X509Certificates;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V164.Model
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
        /// Renders all four criteria for messages, with enum values shown by their names. For
        /// example, FindType appears as 'FindByThumbprint' rather than as a number.
        /// </summary>
        public override string ToString()
        {
            return $"[Certificate Search Criteria: FindValue='{this.FindValue}', FindType='{this.FindType}', StoreLocation='{this.StoreLocation}', StoreName='{this.StoreName}']";
        }
    }
}
