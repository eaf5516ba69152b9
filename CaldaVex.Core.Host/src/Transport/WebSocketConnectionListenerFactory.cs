using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Security.Cryptography.X509Certificates;
using CaldaVex.Core.Common.Configuration;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Monitoring;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Connection;
using CaldaVex.Core.Host.Data.Configuration.Mobile;
using CaldaVex.Core.Host.Data.Configuration.Web;

namespace CaldaVex.Core.Host.Transport
{
    /// <summary>
    /// Creates the WebSocket listener of each client module on the port its configuration names: the mobile module's
    /// socket server (mobile.socketserver.*) and the web module's service (web.service.*). Unless a module's security
    /// is disabled, its listener speaks TLS with the certificate its thumbprint names, found in the local machine's
    /// personal store.
    /// </summary>
    /// 
    /// <threadsafety static="true" instance="true"/>
    public sealed class WebSocketConnectionListenerFactory
    {
        /// <summary>
        /// Finds certificates by thumbprint.
        /// </summary>
        private readonly ICertificateUtilities certificateUtilities;

        /// <summary>
        /// Provides the creation time of the connections.
        /// </summary>
        private readonly ITimestampProvider timestampProvider;

        /// <summary>
        /// Decodes requests and encodes responses.
        /// </summary>
        private readonly JsonClientProtocolCodec codec = new JsonClientProtocolCodec();


        /// <summary>
        /// Constructs the factory.
        /// </summary>
        /// <param name="certificateUtilities">Finds certificates by thumbprint.</param>
        /// <param name="timestampProvider">Provides the creation time of the connections.</param>
        public WebSocketConnectionListenerFactory(ICertificateUtilities certificateUtilities,
            ITimestampProvider timestampProvider)
        {
            // Assertions
            AssertionHelper.NotNull(certificateUtilities, "certificateUtilities");
            AssertionHelper.NotNull(timestampProvider, "timestampProvider");

            this.certificateUtilities = certificateUtilities;
            this.timestampProvider = timestampProvider;
        }

        /// <summary>
        /// Creates the mobile module's listener (the "Mobile Client Socket Listener").
        /// </summary>
        /// <param name="configuration">The mobile module's configuration.</param>
        /// <returns>The listener, not started.</returns>
        /// <exception cref="CertificateRetrievalException">The socket server's certificate is not installed.
        /// </exception>
        public IPersistentConnectionListener CreateMobileListener(IReadOnlyMobileModuleConfiguration configuration)
        {
            // Assertions
            AssertionHelper.NotNull(configuration, "configuration");

            return Create("mobile", configuration.SocketServerPort, configuration.SocketServerSecurityDisabled,
                configuration.SocketServerCertificateThumbprint, "mobile.socketserver.certificatethumbprint");
        }

        /// <summary>
        /// Creates the web module's listener.
        /// </summary>
        /// <param name="configuration">The web module's configuration.</param>
        /// <param name="plainRequestHandler">Answers the requests on the port that are no WebSocket upgrade (request
        /// line, headers, the stream past them), or <see langword="null"/> to answer them "400 Bad Request".</param>
        /// <returns>The listener, not started.</returns>
        /// <exception cref="CertificateRetrievalException">The web service's certificate is not installed.</exception>
        public IPersistentConnectionListener CreateWebListener(IReadOnlyWebModuleConfiguration configuration,
            Func<string, IDictionary<string, string>, Stream, Task> plainRequestHandler = null)
        {
            // Assertions
            AssertionHelper.NotNull(configuration, "configuration");

            return Create("web", configuration.Port, configuration.DisableHttps,
                configuration.HttpsCertificateThumbprint, "web.service.certificatethumbprint", plainRequestHandler);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return "[WebSocket Connection Listener Factory]";
        }

        /// <summary>
        /// Creates a listener on every address of this machine.
        /// </summary>
        private IPersistentConnectionListener Create(string description, int port, bool isSecurityDisabled,
            string certificateThumbprint, string certificateThumbprintKey,
            Func<string, IDictionary<string, string>, Stream, Task> plainRequestHandler = null)
        {
            X509Certificate2 certificate = null;
            if (!isSecurityDisabled)
            {
                ICertificate found = String.IsNullOrWhiteSpace(certificateThumbprint)
                    ? null
                    : this.certificateUtilities.GetCertificate(X509FindType.FindByThumbprint, certificateThumbprint,
                        StoreName.My, StoreLocation.LocalMachine);
                if (found == null)
                {
                    throw new CertificateRetrievalException(String.Format(
                        "The {0} listener's certificate '{1}' ({2}) is not installed in the local machine's personal store.",
                        description, certificateThumbprint, certificateThumbprintKey));
                }
                certificate = found.X509Certificate;
            }

            Logger.Verbose("Creating the {0} WebSocket listener on port '{1}'.", description, port);
            return new WebSocketConnectionListener(description, new IPEndPoint(IPAddress.Any, port), certificate,
                this.codec, this.timestampProvider, new InMemoryCounter(description + " active persistent connections"),
                new InMemoryCounter(description + " inbound requests"),
                new InMemoryCounter(description + " outbound responses"), plainRequestHandler);
        }
    }
}
