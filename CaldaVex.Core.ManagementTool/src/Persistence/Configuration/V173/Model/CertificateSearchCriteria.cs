/*
 * Describes how to locate one X.509 certificate: the search value, the kind of search, and which
 * store and store location to look in. All four are set once by the constructor. They use the
 * framework's X509FindType, StoreLocation and StoreName enums, and ToString renders all four in
 * one bracketed line.
 */
using System;
using System.Security.Cryptography.X509Certificates;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V173.Model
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

        #endregion

        #region Properties

        public string FindValue
        {
            get;
            private set;
        }

        public X509FindType FindType
        {
            get;
            private set;
        }

        public StoreLocation StoreLocation
        {
            get;
            private set;
        }

        public StoreName StoreName
        {
            get;
            private set;
        }

        public override string ToString()
        {
            // Enums print by name, and a null FindValue prints as ''. Example: "AB12",
            // FindByThumbprint, LocalMachine, My gives [Certificate Search Criteria:
            // FindValue='AB12', FindType='FindByThumbprint', StoreLocation='LocalMachine',
            // StoreName='My'].
            return String.Format("[Certificate Search Criteria: FindValue='{0}', FindType='{1}', StoreLocation='{2}', StoreName='{3}']", FindValue, FindType, StoreLocation, StoreName);
        }

        #endregion
    }
}
