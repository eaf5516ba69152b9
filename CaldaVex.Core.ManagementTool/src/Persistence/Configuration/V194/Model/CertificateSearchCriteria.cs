/*
 * Describes where and how to look up an X.509 certificate: the value to match, the match type, and
 * the store location and store name, all fixed at construction.
 */
using System.Security.Cryptography.X509Certificates;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V194.Model {
    internal sealed class CertificateSearchCriteria {

        public CertificateSearchCriteria(string findValue, X509FindType findType, StoreLocation storeLocation, StoreName storeName) {
            this.FindValue = findValue;
            this.FindType = findType;
            this.StoreLocation = storeLocation;
            this.StoreName = storeName;
        }

        public string              FindValue { get; }
        public X509FindType        FindType { get; }
        public StoreLocation       StoreLocation { get; }
        public StoreName           StoreName { get; }

        /// <summary>
        /// Interpolation prints enum names and a null FindValue as empty, e.g. 'ab12' by thumbprint
        /// in LocalMachine/My gives FindValue='ab12', FindType='FindByThumbprint',
        /// StoreLocation='LocalMachine', StoreName='My'.
        /// </summary>
        public override string ToString() {
            return $"[Certificate Search Criteria: FindValue='{FindValue}', FindType='{FindType}', StoreLocation='{StoreLocation}', StoreName='{StoreName}']";
        }
    }
}
