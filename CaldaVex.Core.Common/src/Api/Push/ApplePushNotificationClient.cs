using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Api.Push
{
    /// <summary>
    /// Sends notifications to the Apple Push Notification service over its binary interface: a TLS connection to the
    /// gateway, authenticated with the provider's client certificate, carrying one enhanced notification frame. The
    /// gateway answers only a refusal (an error frame, then it closes the connection); silence means it took the
    /// notification.
    /// </summary>
    public sealed class ApplePushNotificationClient
    {
        /// <summary>
        /// How long the gateway has to answer a refusal once the notification is written.
        /// </summary>
        private static readonly TimeSpan ErrorResponseWait = TimeSpan.FromSeconds(1);

        private readonly string hostname;
        private readonly int port;
        private readonly X509Certificate2 clientCertificate;
        private readonly bool checkCertificateRevocation;

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplePushNotificationClient"/> class.
        /// </summary>
        /// <param name="hostname">The host name of the gateway.</param>
        /// <param name="port">The port of the gateway.</param>
        /// <param name="clientCertificate">The provider's client certificate (may be <see langword="null"/>, which the gateway refuses).</param>
        /// <param name="checkCertificateRevocation">Whether the revocation of the gateway's certificate is checked.</param>
        public ApplePushNotificationClient(string hostname, int port, X509Certificate2 clientCertificate, bool checkCertificateRevocation)
        {
            AssertionHelper.NotNullOrEmpty(hostname, nameof(hostname));

            this.hostname = hostname;
            this.port = port;
            this.clientCertificate = clientCertificate;
            this.checkCertificateRevocation = checkCertificateRevocation;
        }

        /// <summary>
        /// Sends a notification to a device.
        /// </summary>
        /// <param name="deviceToken">The device token, in hexadecimal.</param>
        /// <param name="payload">The payload, which is sent as JSON.</param>
        /// <returns><see langword="null"/> when the gateway took the notification; otherwise the refusal it answered.</returns>
        /// <exception cref="IOException">The gateway could not be reached or broke the connection.</exception>
        /// <exception cref="AuthenticationException">The TLS handshake failed.</exception>
        public async Task<string> SendAsync(string deviceToken, IDictionary<string, object> payload)
        {
            AssertionHelper.NotNull(deviceToken, nameof(deviceToken));
            AssertionHelper.NotNull(payload, nameof(payload));

            byte[] frame = CreateFrame(deviceToken, Encoding.UTF8.GetBytes(new JavaScriptSerializer().Serialize(payload)));
            using (var tcpClient = new TcpClient())
            {
                await tcpClient.ConnectAsync(this.hostname, this.port);
                using (var sslStream = new SslStream(tcpClient.GetStream(), false))
                {
                    var certificates = this.clientCertificate == null ? new X509CertificateCollection() : new X509CertificateCollection { this.clientCertificate };
                    await sslStream.AuthenticateAsClientAsync(this.hostname, certificates, SslProtocols.Tls12, this.checkCertificateRevocation);
                    await sslStream.WriteAsync(frame, 0, frame.Length);
                    await sslStream.FlushAsync();

                    // Error frame: command 8, status, notification identifier.
                    var response = new byte[6];
                    var read = sslStream.ReadAsync(response, 0, response.Length);
                    if (await Task.WhenAny(read, Task.Delay(ErrorResponseWait)) != read || await read < 2 || response[1] == 0)
                    {
                        Logger.Verbose("The Apple Push Notification service at '{0}:{1}' took a notification for device '{2}'.", this.hostname, this.port, deviceToken);
                        return null;
                    }

                    return "Status " + response[1];
                }
            }
        }

        /// <summary>
        /// Creates an enhanced notification frame (command 1): identifier, expiry, token and payload.
        /// </summary>
        private static byte[] CreateFrame(string deviceToken, byte[] payload)
        {
            var token = new byte[deviceToken.Length / 2];
            for (int i = 0; i < token.Length; i++)
            {
                token[i] = Convert.ToByte(deviceToken.Substring(i * 2, 2), 16);
            }

            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write((byte)1);
                writer.Write(0);
                writer.Write(0);
                WriteItem(writer, token);
                WriteItem(writer, payload);
                return stream.ToArray();
            }
        }

        private static void WriteItem(BinaryWriter writer, byte[] item)
        {
            writer.Write((byte)(item.Length >> 8));
            writer.Write((byte)item.Length);
            writer.Write(item);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return $"[Apple Push Notification Client: Gateway='{this.hostname}:{this.port}', Certificate='{this.clientCertificate?.Thumbprint}']";
        }
    }
}
