/*
 * Describes how to find a certificate rather than holding one: a find value and find type, plus
 * the store location and store name. These are the same inputs that opening an X509Store and
 * calling its Find method take. All four properties are get-only, so they cannot change after
 * construction.
 */
using System.Security.Cryptography.X509Certificates;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V162.Model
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

        public string FindValue { get; }

        public X509FindType FindType { get; }

        public StoreLocation StoreLocation { get; }

        public StoreName StoreName { get; }

        /// <summary>
        /// Builds a one-line bracketed summary with each value in quotes, so a null or empty
        /// FindValue shows as '' instead of vanishing from the text.
        /// </summary>
        public override string ToString()
        {
            return
                $"[Certificate Search Criteria: FindValue='{FindValue}', FindType='{FindType}', StoreLocation='{StoreLocation}', StoreName='{StoreName}']";
        }
    }
}
