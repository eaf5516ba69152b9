using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Configuration.Http
{
    /// <summary>
    /// An SSL certificate binding of the HTTP Server API: the endpoint and the certificate served on it.
    /// </summary>
    public sealed class HttpConfigSslEntry
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HttpConfigSslEntry"/> class.
        /// </summary>
        /// <param name="endPoint">The IP address and port.</param>
        /// <param name="certificateThumbprint">The thumbprint of the certificate as hex digits.</param>
        /// <param name="applicationId">The application the binding belongs to.</param>
        /// <param name="certificateStoreName">The name of the store that holds the certificate (e.g. My).</param>
        /// <param name="revocationFreshnessTime">How often revoked certificates are checked for anew; zero for the default.</param>
        /// <param name="revocationUrlRetrievalTimeout">How long the revocation list may take to fetch; zero for the default.</param>
        /// <param name="sslCtlIdentifier">The certificate trust list of the client certificates; null for none.</param>
        /// <param name="sslCtlStoreName">The store of that trust list; null for none.</param>
        public HttpConfigSslEntry(IPEndPoint endPoint, string certificateThumbprint, Guid applicationId, string certificateStoreName, TimeSpan revocationFreshnessTime, TimeSpan revocationUrlRetrievalTimeout, string sslCtlIdentifier, string sslCtlStoreName)
            : this(endPoint, ParseThumbprint(certificateThumbprint), applicationId, certificateStoreName, revocationFreshnessTime, revocationUrlRetrievalTimeout, sslCtlIdentifier, sslCtlStoreName)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpConfigSslEntry"/> class.
        /// </summary>
        /// <param name="endPoint">The IP address and port.</param>
        /// <param name="sslHash">The hash (thumbprint) of the certificate.</param>
        /// <param name="applicationId">The application the binding belongs to.</param>
        /// <param name="certificateStoreName">The name of the store that holds the certificate.</param>
        /// <param name="revocationFreshnessTime">How often revoked certificates are checked for anew.</param>
        /// <param name="revocationUrlRetrievalTimeout">How long the revocation list may take to fetch.</param>
        /// <param name="sslCtlIdentifier">The certificate trust list of the client certificates; null for none.</param>
        /// <param name="sslCtlStoreName">The store of that trust list; null for none.</param>
        public HttpConfigSslEntry(IPEndPoint endPoint, IEnumerable<byte> sslHash, Guid applicationId, string certificateStoreName, TimeSpan revocationFreshnessTime, TimeSpan revocationUrlRetrievalTimeout, string sslCtlIdentifier, string sslCtlStoreName)
        {
            AssertionHelper.NotNull(endPoint, nameof(endPoint));
            AssertionHelper.NotNull(sslHash, nameof(sslHash));

            EndPoint = endPoint;
            SslHash = sslHash.ToList();
            ApplicationId = applicationId;
            CertificateStoreName = certificateStoreName;
            RevocationFreshnessTime = revocationFreshnessTime;
            RevocationUrlRetrievalTimeout = revocationUrlRetrievalTimeout;
            SslCtlIdentifier = sslCtlIdentifier;
            SslCtlStoreName = sslCtlStoreName;
        }

        /// <summary>
        /// Gets the IP address and port.
        /// </summary>
        public IPEndPoint EndPoint { get; }

        /// <summary>
        /// Gets the hash (thumbprint) of the certificate.
        /// </summary>
        public IReadOnlyList<byte> SslHash { get; }

        /// <summary>
        /// Gets the application the binding belongs to.
        /// </summary>
        public Guid ApplicationId { get; }

        /// <summary>
        /// Gets the name of the store that holds the certificate.
        /// </summary>
        public string CertificateStoreName { get; }

        /// <summary>
        /// Gets how often revoked certificates are checked for anew.
        /// </summary>
        public TimeSpan RevocationFreshnessTime { get; }

        /// <summary>
        /// Gets how long the revocation list may take to fetch.
        /// </summary>
        public TimeSpan RevocationUrlRetrievalTimeout { get; }

        /// <summary>
        /// Gets the certificate trust list of the client certificates, or null.
        /// </summary>
        public string SslCtlIdentifier { get; }

        /// <summary>
        /// Gets the store of the certificate trust list, or null.
        /// </summary>
        public string SslCtlStoreName { get; }

        public override string ToString()
        {
            return string.Format("[SSL Binding: End Point='{0}', Hash='{1}', Store='{2}', Application ID='{3}']", EndPoint, BitConverter.ToString(SslHash.ToArray()).Replace("-", string.Empty), CertificateStoreName, ApplicationId);
        }

        private static byte[] ParseThumbprint(string certificateThumbprint)
        {
            AssertionHelper.NotNullOrEmpty(certificateThumbprint, nameof(certificateThumbprint));

            string hex = new string(certificateThumbprint.Where(Uri.IsHexDigit).ToArray());

            if (hex.Length == 0 || hex.Length % 2 != 0)
            {
                throw new ArgumentException(string.Format("The thumbprint '{0}' is not a hex string of whole bytes.", certificateThumbprint), nameof(certificateThumbprint));
            }

            return Enumerable.Range(0, hex.Length / 2).Select(i => byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture)).ToArray();
        }
    }
}
