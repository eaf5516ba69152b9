using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Configuration
{
    /// <summary>
    /// Finds certificates in the certificate stores of the machine.
    /// </summary>
    public sealed class CertificateUtilities : ICertificateUtilities
    {
        /// <inheritdoc />
        public IEnumerable<ICertificate> GetAllCertificates(StoreName storeName, StoreLocation storeLocation)
        {
            return ReadStore(storeName, storeLocation, certificates => certificates.Cast<X509Certificate2>().Select(certificate => (ICertificate)new X509CertificateWrapper(certificate)).ToList());
        }

        /// <inheritdoc />
        public ICertificate GetCertificate(X509FindType findType, string findValue, StoreName storeName, StoreLocation storeLocation)
        {
            AssertionHelper.NotNull(findValue, nameof(findValue));

            return ReadStore(storeName, storeLocation, certificates =>
            {
                X509Certificate2 certificate = certificates.Find(findType, findValue, false).Cast<X509Certificate2>().FirstOrDefault();

                Logger.Verbose("Searched store '{0}' at '{1}' for certificate with '{2}' '{3}' and found '{4}'.", storeName, storeLocation, findType, findValue, certificate?.Thumbprint ?? "<none>");

                return certificate == null ? null : (ICertificate)new X509CertificateWrapper(certificate);
            });
        }

        /// <inheritdoc />
        public string GetUniquePrivateKeyContainerName(ICertificate certificate)
        {
            AssertionHelper.NotNull(certificate, nameof(certificate));

            if (!certificate.X509Certificate.HasPrivateKey)
            {
                throw new CertificateRetrievalException(string.Format("Could not get the private key container of certificate '{0}' as it has no private key.", certificate));
            }

            try
            {
                if (certificate.X509Certificate.PrivateKey is ICspAsymmetricAlgorithm cspKey)
                {
                    return cspKey.CspKeyContainerInfo.UniqueKeyContainerName;
                }
            }
            catch (Exception exception) when (exception is CryptographicException || exception is NotSupportedException)
            {
                throw new CertificateRetrievalException(string.Format("Could not get the private key container of certificate '{0}'.", certificate), exception);
            }

            throw new CertificateRetrievalException(string.Format("Could not get the private key container of certificate '{0}' as its key is not held by a cryptographic service provider.", certificate));
        }

        public override string ToString()
        {
            return "[Certificate Utilities]";
        }

        private static T ReadStore<T>(StoreName storeName, StoreLocation storeLocation, Func<X509Certificate2Collection, T> read)
        {
            X509Store store = new X509Store(storeName, storeLocation);

            try
            {
                store.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly);

                return read(store.Certificates);
            }
            catch (Exception exception) when (exception is CryptographicException || exception is System.Security.SecurityException || exception is ArgumentException)
            {
                throw new CertificateRetrievalException(string.Format("Could not read certificate store '{0}' at '{1}'.", storeName, storeLocation), exception);
            }
            finally
            {
                store.Close();
            }
        }
    }
}
