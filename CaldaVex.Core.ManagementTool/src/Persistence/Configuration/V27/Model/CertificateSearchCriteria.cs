/*
 * Holds the four values used to look up a certificate in a Windows certificate store: the value to
 * match, the kind of field it matches, the store location and the store name. The values are set
 * once in the constructor and are never checked.
 */
using System;
using System.Security.Cryptography.X509Certificates;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V27.Model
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
        #region Public Methods

        public String FindValue { get; }

        public X509FindType FindType { get; }

        public StoreLocation StoreLocation { get; }

        public StoreName StoreName { get; }

        public override string ToString()
        {
            // Used for log and error text; a null FindValue prints as empty quotes.
            return string.Format("[Certificate Search Criteria: FindValue='{0}', FindType='{1}', StoreLocation='{2}', StoreName='{3}']", this.FindValue, this.FindType, this.StoreLocation, this.StoreName);
        }

        #endregion
    }
}
