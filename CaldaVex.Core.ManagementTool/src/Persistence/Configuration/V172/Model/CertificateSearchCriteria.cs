/*
 * Describes how to find one certificate in a Windows certificate store, using the find value, find
 * type, store location and store name that the .NET X509 store search takes; all four are
 * read-only once built.
 */
using System.Security.Cryptography.X509Certificates;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V172.Model
{
    internal sealed class CertificateSearchCriteria
    {
        #region Constructors

        public CertificateSearchCriteria(string findValue, X509FindType findType, StoreLocation storeLocation, StoreName storeName)
        {
            this.FindValue = findValue;
            this.FindType = findType;
            this.StoreLocation = storeLocation;
            this.StoreName = storeName;
        }

        #endregion Constructors

        #region Properties

        public string FindValue { get; }

        public X509FindType FindType { get; }

        public StoreLocation StoreLocation { get; }

        public StoreName StoreName { get; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// For example ("web", FindBySubjectName, LocalMachine, My) yields "[Certificate Search
        /// Criteria: FindValue='web', FindType='FindBySubjectName', StoreLocation='LocalMachine',
        /// StoreName='My']", and a null FindValue prints as ''.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[Certificate Search Criteria: FindValue='{0}', FindType='{1}', StoreLocation='{2}', StoreName='{3}']", FindValue, FindType, StoreLocation, StoreName);
        }

        #endregion Methods
    }
}
