namespace CaldaVex.Core.ManagementTool.Infrastructure {
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Security.Cryptography.X509Certificates;

    using CaldaVex.Core.Common.Configuration;
    using CaldaVex.Core.Common.Configuration.Http;
    using CaldaVex.Core.Common.Network;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.ManagementTool.Model;

    #endregion

    /// <summary>
    /// Wraps the HTTP Server API SSL configuration: binds, finds and removes certificate bindings
    /// by port. Any Win32Exception from that API is rethrown as a CertificateBindingException with
    /// the original as the inner exception.
    /// </summary>
    internal sealed class CertificateBindingManager : ICertificateBindingManager {
        #region Fields

        /// <summary>
        /// BitConverter.ToString writes hash bytes as dash-separated hex pairs, so "AB-CD-01" must
        /// become "ABCD01" before it can be compared with or searched as a thumbprint.
        /// </summary>
        private const string UnnormalisedThumbprintSeparator = "-";
        private readonly ICertificateManager certificateManager;

        #endregion

        #region Constructors and Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CertificateBindingManager"/> class.
        /// </summary>
        /// <param name="certificateManager">
        /// A certificate manager this manager uses to manage certificates.
        /// </param>
        public CertificateBindingManager(ICertificateManager certificateManager) {
            AssertionHelper.NotNull(certificateManager, "certificateManager");
            this.certificateManager = certificateManager;
        }

        #endregion

        #region Instance Methods

        #region ICertificateBindingManager Members

        /// <summary>
        /// Determine whether a certificate with the given <paramref name="thumbprint"/> is bound to the given 
        /// <paramref name="port"/>.
        /// </summary>
        /// <param name="port">The port to which the certificate should be bound.</param>
        /// <param name="thumbprint">The thubmprint of the certificate that should be bound.</param>
        /// <returns>
        /// <c>true</c> if a certificate with the given <paramref name="thumbprint"/> is bound to the given 
        /// <paramref name="port"/>, otherwise <c>false</c>.
        /// </returns>
        /// <exception cref="CertificateBindingException">
        /// Thrown when determining whether a certificate is bound to the given <paramref name="port"/> fails. See 
        /// the inner exception for details.
        /// </exception>
        public bool IsBound(int port, string thumbprint) {
            NetworkAssertionHelper.ValidPort(port, "port");
            AssertionHelper.NotNull(thumbprint, "thumbprint");

            try {
                // The match is ordinal and case-sensitive against the dash-free uppercase hex from
                // BitConverter. A lowercase thumbprint or one containing spaces therefore never
                // matches.
                return HttpApi.GetHttpSslConfig()
                    .Any(sslEntry => BoundEquals(sslEntry, port, thumbprint));
            } catch (Win32Exception exception) {
                throw new CertificateBindingException(
                    "Could not retrieve the certificate binding for the given port. See the inner exception for details.",
                    exception);
            }
        }

        /// <summary>
        /// Get the certificate bound to the given <paramref name="port"/> if one exists otherwise <c>null</c> is 
        /// returned.
        /// </summary>
        /// <param name="port">The port for which a bound certificate should be returned.</param>
        /// <returns>
        /// A certificate bound to the given <paramref name="port"/> if one exists otherwise <c>null</c>.
        /// </returns>
        /// <exception cref="CertificateBindingException">
        /// Thrown when no certificate binding information could be loaded. See the inner exception for details. 
        /// </exception>
        public ICertificate GetCertificate(int port) {
            NetworkAssertionHelper.ValidPort(port, "port");

            try {
                // A port can appear in several SSL entries, for example bound to different IP
                // addresses. Only the first entry's certificate is returned, and the result is
                // null when the store has no certificate with that thumbprint.
                return GetSslEntries(port)
                    .Select(ssl => this.certificateManager
                        .GetCertificate(
                            X509FindType.FindByThumbprint, 
                            NormalizeThumbprint(BitConverter.ToString(ssl.SslHash.ToArray())), 
                            StoreName.My, 
                            StoreLocation.LocalMachine))
                    .FirstOrDefault();
            } catch (Win32Exception exception) {
                throw new CertificateBindingException(
                    "Could not retrieve the certificate bound to the given port. See the inner exception for details.",
                    exception);
            }
        }

        /// <summary>
        /// Get the thumbprint of the certificate bound to the given <paramref name="port"/>.
        /// </summary>
        /// <param name="port">The port for which the thumbprint of a bound certificate should be returned.</param>
        /// <returns>The thumbprint of the certificate bound to the given <paramref name="port"/>.</returns>
        /// <exception cref="CertificateBindingException">
        /// Thrown when no certificate binding information could be loaded. See the inner exception for details. 
        /// </exception>
        public string GetCertificateThumbprint(int port) {
            NetworkAssertionHelper.ValidPort(port, "port");

            try {
                // This is null when the port has no binding. When several endpoints share the
                // port, the first enumerated entry decides the result.
                var ssl = GetSslEntries(port).FirstOrDefault();
                return ssl != null
                    ? NormalizeThumbprint(BitConverter.ToString(ssl.SslHash.ToArray()))
                    : null;
            } catch (Win32Exception exception) {
                throw new CertificateBindingException(
                    "Could not retrieve the certificate bound to the given port. See the inner exception for details.",
                    exception);
            }
        }

        /// <summary>
        /// Bind the certificate with the given <paramref name="thumbprint"/> to the given <paramref name="port"/>.
        /// </summary>
        /// <param name="port">The port to which to bind the certificate.</param>
        /// <param name="thumbprint">The thumbprint of the certificate that should be bound.</param>
        /// <exception cref="CertificateBindingException">
        /// Thrown when the certificate binding fails. See the inner exception for details. 
        /// </exception>
        public void BindCertificate(int port, string thumbprint) {
            NetworkAssertionHelper.ValidPort(port, "port");
            AssertionHelper.NotNull(thumbprint, "thumbprint");

            try {
                // The binding is made on IPAddress.Any, so it covers every local address for the
                // port. The application id is Guid.Empty, both timeouts are zero, and the
                // certificate is looked up in the "My" store.
                var sslEntry = new HttpConfigSslEntry(
                    new System.Net.IPEndPoint(System.Net.IPAddress.Any, port),
                    thumbprint,
                    Guid.Empty,
                    StoreName.My.ToString(),
                    TimeSpan.Zero,
                    TimeSpan.Zero,
                    null,
                    null);
                HttpApi.CreateSsl(sslEntry);
            } catch (Win32Exception exception) {
                // Native error 1312 is singled out so the caller gets a message about the missing
                // private key instead of the generic binding failure.
                const int certificateDoesNotContainPrivateKeyErrorCode = 1312;
                if (exception.NativeErrorCode == certificateDoesNotContainPrivateKeyErrorCode) {
                    throw new CertificateBindingException(
                        "Cannot bind the given certificate as the certificate does not have a private key. See the inner exception for more details.",
                        exception);
                }

                throw new CertificateBindingException(
                    "Failed to bind the given certificate. See the inner exception for details.",
                    exception);
            }
        }

        /// <summary>
        /// Unbind the certificate bound to the given <paramref name="port"/>.
        /// </summary>
        /// <param name="port">The port from which to unbind the bound certificate.</param>
        /// <exception cref="CertificateBindingException">
        /// Thrown when the certificate could not be unbound from the given <paramref name="port"/>. See the inner 
        /// exception for details.
        /// </exception>
        public void UnbindCertificate(int port) {
            NetworkAssertionHelper.ValidPort(port, "port");

            try {
                // Every entry on the port is deleted, whatever its IP address or certificate. A
                // port with no entries is a no-op and does not throw.
                foreach (var ssl in GetSslEntries(port)) {
                    HttpApi.DeleteSsl(ssl.EndPoint);
                }
            } catch (Win32Exception exception) {
                throw new CertificateBindingException(
                    "Cannot unbind the a certificate from the given port. See inner exception for more details.",
                    exception);
            }
        }

        #endregion

        #endregion

        #region Static Methods

        #region Methods

        private static IEnumerable<HttpConfigSslEntry> GetSslEntries(int port) {
            NetworkAssertionHelper.ValidPort(port, "port");
            // Filtering is by port only, so entries for every bound IP address are included. The
            // query is lazy, so it runs and can throw only when enumerated.
            return HttpApi.GetHttpSslConfig().Where(ssl => ssl.EndPoint.Port == port);
        }

        private static bool BoundEquals(
            HttpConfigSslEntry boundEndpoint,
            int port,
            string thumbprint) {
            AssertionHelper.NotNull(boundEndpoint, "boundEndpoint");
            AssertionHelper.NotNull(thumbprint, "thumbprint");
            NetworkAssertionHelper.ValidPort(port, "port");

            // The hash is normalised to dash-free hex before the ordinal comparison. The port
            // check follows, so both the thumbprint and the port must match.
            return string.Equals(NormalizeThumbprint(BitConverter.ToString(boundEndpoint.SslHash.ToArray())), thumbprint, StringComparison.Ordinal)
                && boundEndpoint.EndPoint.Port == port;
        }

        private static string NormalizeThumbprint(string thumbprint) {
            AssertionHelper.NotNull(thumbprint, "thumbprint");
            return thumbprint.Replace(UnnormalisedThumbprintSeparator, string.Empty);
        }

        #endregion

        #endregion
    }
}
