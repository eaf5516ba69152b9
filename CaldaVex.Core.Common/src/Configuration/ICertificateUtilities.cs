using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace CaldaVex.Core.Common.Configuration
{
    /// <summary>
    /// Finds certificates in the certificate stores of the machine.
    /// </summary>
    public interface ICertificateUtilities
    {
        /// <summary>
        /// Gets all certificates of the given store.
        /// </summary>
        /// <param name="storeName">The store name.</param>
        /// <param name="storeLocation">The store location.</param>
        /// <returns>The certificates.</returns>
        /// <exception cref="CertificateRetrievalException">Thrown when the store cannot be read.</exception>
        IEnumerable<ICertificate> GetAllCertificates(StoreName storeName, StoreLocation storeLocation);

        /// <summary>
        /// Finds the first certificate of the given store that matches the given criteria.
        /// </summary>
        /// <param name="findType">What the find value is.</param>
        /// <param name="findValue">The value to find.</param>
        /// <param name="storeName">The store name.</param>
        /// <param name="storeLocation">The store location.</param>
        /// <returns>The certificate, or null when none matches.</returns>
        /// <exception cref="CertificateRetrievalException">Thrown when the store cannot be read.</exception>
        ICertificate GetCertificate(X509FindType findType, string findValue, StoreName storeName, StoreLocation storeLocation);

        /// <summary>
        /// Gets the unique name of the key container that holds the certificate's private key, which is also the
        /// name of its key file.
        /// </summary>
        /// <param name="certificate">The certificate.</param>
        /// <returns>The unique key container name.</returns>
        /// <exception cref="CertificateRetrievalException">Thrown when the certificate has no private key in a key container.</exception>
        string GetUniquePrivateKeyContainerName(ICertificate certificate);
    }
}
