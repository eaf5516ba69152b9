/*
 * Immutable description of how to find one certificate: the find value and X509FindType, plus the
 * store location and store name that an X509Store lookup needs.
 */
using System.Security.Cryptography.X509Certificates;
// ReSharper disable once CheckNamespace

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V31.Model
{
    internal sealed class CertificateSearchCriteria
    {
        public CertificateSearchCriteria(string findValue, X509FindType findType, StoreLocation storeLocation,
            StoreName storeName)
        {
            FindValue = findValue;
            FindType = findType;
            StoreLocation = storeLocation;
            StoreName = storeName;
        }

        /// <summary>
        /// Formats all four values for messages; e.g. value 'abc' by thumbprint in LocalMachine/My
        /// gives "[Certificate Search Criteria: FindValue='abc', FindType='FindByThumbprint',
        /// StoreLocation='LocalMachine', StoreName='My']".
        /// </summary>
        public override string ToString() =>
            $"[Certificate Search Criteria: FindValue='{FindValue}', FindType='{FindType}', StoreLocation='{StoreLocation}', StoreName='{StoreName}']";

        public string FindValue { get; }

        public X509FindType FindType { get; }

        public StoreLocation StoreLocation { get; }

        public StoreName StoreName { get; }
    }
}
