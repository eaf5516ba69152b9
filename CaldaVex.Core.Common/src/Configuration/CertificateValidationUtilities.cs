using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Common.Configuration
{
    /// <summary>
    /// Checks whether certificates can be used: their private key, expiry and key length.
    /// </summary>
    public static class CertificateValidationUtilities
    {
        /// <summary>
        /// Determines whether the certificate comes with its private key.
        /// </summary>
        /// <param name="certificate">The certificate.</param>
        /// <returns><c>true</c> if the private key is present; otherwise, <c>false</c>.</returns>
        public static bool HasPrivateKey(ICertificate certificate)
        {
            AssertionHelper.NotNull(certificate, nameof(certificate));

            return certificate.X509Certificate.HasPrivateKey;
        }

        /// <summary>
        /// Determines whether the certificate has not expired yet.
        /// </summary>
        /// <param name="certificate">The certificate.</param>
        /// <param name="timestampProvider">Provides the current time.</param>
        /// <returns><c>true</c> if the expiration date lies in the future; otherwise, <c>false</c>.</returns>
        public static bool HasNotExpired(ICertificate certificate, ITimestampProvider timestampProvider)
        {
            AssertionHelper.NotNull(certificate, nameof(certificate));
            AssertionHelper.NotNull(timestampProvider, nameof(timestampProvider));

            return certificate.ExpirationDate > timestampProvider.GetDateTimeOffset();
        }

        /// <summary>
        /// Determines whether the public key of the certificate is at least the given number of bits long.
        /// </summary>
        /// <param name="certificate">The certificate.</param>
        /// <param name="minimumKeyLength">The least key length in bits.</param>
        /// <returns><c>true</c> if the key is long enough; otherwise, <c>false</c>.</returns>
        public static bool HasKeyWithMinimumKeyLength(ICertificate certificate, int minimumKeyLength)
        {
            AssertionHelper.NotNull(certificate, nameof(certificate));

            return certificate.KeyLength >= minimumKeyLength;
        }
    }
}
