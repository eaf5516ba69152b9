/*
 * Bundles the four inputs of an X509 certificate store lookup (what to match, how to match it, and
 * which store location and name to open) into a read-only value whose ToString lists all four.
 */
using System.Security.Cryptography.X509Certificates;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V177.Model
{
    /// <summary>
    /// Encapsulates the data required to find a certificate for use within the host.
    /// </summary>
    internal sealed class CertificateSearchCriteria
    {
        /// <summary>
        /// Nothing is validated here, so findValue may be null or empty and is stored as given.
        /// </summary>
        public CertificateSearchCriteria(string findValue, X509FindType findType, StoreLocation storeLocation, StoreName storeName)
        {
            FindValue = findValue;
            FindType = findType;
            StoreLocation = storeLocation;
            StoreName = storeName;
        }

        #region Properties

        public string FindValue { get; }
        public X509FindType FindType { get; }
        public StoreLocation StoreLocation { get; }
        public StoreName StoreName { get; }

        #endregion

        public override string ToString()
        {
            // Example: FindValue "ab12", FindType FindByThumbprint, LocalMachine and My give
            // "[Certificate Search Criteria: FindValue='ab12', FindType='FindByThumbprint',
            // StoreLocation='LocalMachine', StoreName='My']"; a null FindValue prints as ''.
            return string.Format("[Certificate Search Criteria: FindValue='{0}', FindType='{1}', StoreLocation='{2}', StoreName='{3}']",
                                 FindValue, FindType, StoreLocation, StoreName);
        }
    }
}
