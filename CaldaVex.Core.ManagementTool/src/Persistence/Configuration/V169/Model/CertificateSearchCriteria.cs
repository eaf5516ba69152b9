/*
 * Holds the four values that pick out one X.509 certificate in a certificate store; every property
 * is get-only, so they are fixed once constructed.
 */
using System.Security.Cryptography.X509Certificates;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V169.Model
{
    /// <summary>
    /// Original 16.9.21 (1) model changed to hide the configuration file details in the persistence layer.
    /// </summary>
    internal sealed class CertificateSearchCriteria
    {
        public CertificateSearchCriteria(
            string findValue,
            X509FindType findType,
            StoreLocation storeLocation,
            StoreName storeName)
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
        /// All four values are formatted in single quotes, with enums shown by name: "abc",
        /// FindByThumbprint, LocalMachine and My give [Certificate Search Criteria:
        /// FindValue='abc', FindType='FindByThumbprint', StoreLocation='LocalMachine',
        /// StoreName='My'], and a null FindValue leaves the quotes empty.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[Certificate Search Criteria: FindValue='{0}', FindType='{1}', StoreLocation='{2}', StoreName='{3}']",
                FindValue, FindType, StoreLocation, StoreName);
        }
    }
}
