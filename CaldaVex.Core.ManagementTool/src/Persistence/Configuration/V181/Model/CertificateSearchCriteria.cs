/*
 * Bundles the four inputs of an X509 certificate store lookup: the value to match, how to match
 * it, and which store location and store name to open. They are get-only properties fixed at
 * construction, and the class adds a readable one-line text form.
 */
using System.Security.Cryptography.X509Certificates;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V181.Model
{
    /// <summary>
    /// Represents all the values needed to define a search for a certificate.
    /// </summary>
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

        public override string ToString()
        {
            // Each value is wrapped in single quotes, so a null or empty FindValue still shows as
            // '' instead of vanishing; enum values print by name, such as
            // FindType='FindByThumbprint'.
            return
                $"[Certificate Search Criteria: FindValue='{this.FindValue}', FindType='{this.FindType}', StoreLocation='{this.StoreLocation}', StoreName='{this.StoreName}']";
        }
    }
}
