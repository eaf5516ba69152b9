// Stand-in for the Apple Push Notification service (its binary interface: enhanced notification frames over TLS,
// an error frame and a close for a refused one) and Firebase Cloud Messaging (its HTTP interface: a JSON POST with
// "to" and "data", answered per registration ID). It listens on loopback, knows the device tokens registered with
// it, records and prints what each device was sent, and refuses a malformed or unknown token as the service does.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web.Script.Serialization;

namespace CaldaVex.Stubs.Push
{
    /// <summary>
    /// One notification a device was sent.
    /// </summary>
    public sealed class DeliveredNotification
    {
        public DeliveredNotification(string service, string deviceToken, string payload)
        {
            Service = service;
            DeviceToken = deviceToken;
            Payload = payload;
        }

        public string Service { get; }

        public string DeviceToken { get; }

        /// <summary>
        /// The JSON the device was sent (FCM: the message's data; APNs: the payload).
        /// </summary>
        public string Payload { get; }

        public override string ToString() => $"[{Service}] {DeviceToken}: {Payload}";
    }

    /// <summary>
    /// The two push services on loopback.
    /// </summary>
    public sealed class PushServiceStandIn : IDisposable
    {
        private static readonly Regex FcmToken = new Regex("^[A-Za-z0-9_:-]+$");
        private static readonly Regex ApnsToken = new Regex("^[0-9a-f]{64}$");

        private readonly ConcurrentDictionary<string, bool> devices = new ConcurrentDictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
        private readonly ConcurrentQueue<DeliveredNotification> delivered = new ConcurrentQueue<DeliveredNotification>();
        private readonly List<IDisposable> listeners = new List<IDisposable>();
        private long messageId;

        /// <summary>
        /// Raised for each notification a device was sent.
        /// </summary>
        public event Action<DeliveredNotification> Delivered;

        /// <summary>
        /// The notifications the devices were sent, oldest first.
        /// </summary>
        public IReadOnlyList<DeliveredNotification> Notifications => delivered.ToList();

        /// <summary>
        /// Makes a device token known, as a device's registration with the service does.
        /// </summary>
        public void RegisterDevice(string deviceToken) => devices[deviceToken] = true;

        /// <summary>
        /// Serves FCM's send interface at an http URL on this machine (e.g. http://localhost:18282/fcm/send).
        /// </summary>
        public void StartFcm(string url)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(url.TrimEnd('/') + "/");
            listener.Start();
            listeners.Add(listener);
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = await listener.GetContextAsync();
                    }
                    catch (Exception) when (!listener.IsListening)
                    {
                        return;
                    }

                    AnswerFcm(context);
                }
            });
        }

        /// <summary>
        /// Serves the APNs gateway on a loopback port with a server certificate; a client certificate is required.
        /// </summary>
        public void StartApns(int port, X509Certificate2 serverCertificate)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            listeners.Add(new Stopper(listener.Stop));
            Task.Run(async () =>
            {
                while (true)
                {
                    TcpClient client;
                    try
                    {
                        client = await listener.AcceptTcpClientAsync();
                    }
                    catch (Exception)
                    {
                        return;
                    }

                    _ = Task.Run(() => ServeApnsAsync(client, serverCertificate));
                }
            });
        }

        public void Dispose()
        {
            foreach (var listener in listeners)
            {
                listener.Dispose();
            }
        }

        private void AnswerFcm(HttpListenerContext context)
        {
            var serializer = new JavaScriptSerializer();
            int status = 200;
            string answer;
            try
            {
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }

                var message = (IDictionary<string, object>)serializer.DeserializeObject(body);
                message.TryGetValue("to", out var to);
                var token = to as string;
                string error = token == null ? "MissingRegistration"
                    : !FcmToken.IsMatch(token) ? "InvalidRegistration"
                    : !devices.ContainsKey(token) ? "NotRegistered" : null;
                object result;
                if (error == null)
                {
                    message.TryGetValue("data", out var data);
                    Deliver("FCM", token, serializer.Serialize(data));
                    result = new Dictionary<string, object> { { "message_id", "0:" + System.Threading.Interlocked.Increment(ref messageId) } };
                }
                else
                {
                    Console.WriteLine("[FCM] refused {0}: {1}", token, error);
                    result = new Dictionary<string, object> { { "error", error } };
                }

                answer = serializer.Serialize(new Dictionary<string, object>
                {
                    { "multicast_id", messageId }, { "success", error == null ? 1 : 0 }, { "failure", error == null ? 0 : 1 }, { "canonical_ids", 0 },
                    { "results", new[] { result } }
                });
            }
            catch (Exception ex) when (ex is ArgumentException || ex is InvalidCastException || ex is InvalidOperationException)
            {
                status = 400;
                answer = "JSON_PARSING_ERROR: " + ex.Message;
            }

            var bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.StatusCode = status;
            context.Response.ContentType = status == 200 ? "application/json" : "text/plain";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private async Task ServeApnsAsync(TcpClient client, X509Certificate2 serverCertificate)
        {
            using (client)
            using (var stream = new SslStream(client.GetStream(), false, (sender, certificate, chain, errors) => certificate != null))
            {
                try
                {
                    await stream.AuthenticateAsServerAsync(serverCertificate, true, SslProtocols.Tls12, false);
                    while (true)
                    {
                        // Enhanced notification: command 1, identifier, expiry, token and payload (each with a 2-byte length).
                        var header = await ReadAsync(stream, 9);
                        if (header == null)
                        {
                            return;
                        }

                        var token = await ReadItemAsync(stream);
                        var payload = await ReadItemAsync(stream);
                        var hex = token == null ? null : string.Concat(token.Select(b => b.ToString("x2")));
                        byte status = header[0] != 1 || payload == null ? (byte)1
                            : token.Length != 32 ? (byte)5
                            : payload.Length > 2048 ? (byte)7
                            : !ApnsToken.IsMatch(hex) || !devices.ContainsKey(hex) ? (byte)8 : (byte)0;
                        if (status != 0)
                        {
                            Console.WriteLine("[APNs] refused {0}: status {1}", hex, status);
                            await stream.WriteAsync(new byte[] { 8, status, header[1], header[2], header[3], header[4] }, 0, 6);
                            return;
                        }

                        Deliver("APNs", hex, Encoding.UTF8.GetString(payload));
                    }
                }
                catch (Exception ex) when (ex is IOException || ex is AuthenticationException)
                {
                    Console.WriteLine("[APNs] connection ended: {0}", ex.Message);
                }
            }
        }

        private static async Task<byte[]> ReadItemAsync(Stream stream)
        {
            var length = await ReadAsync(stream, 2);
            return length == null ? null : await ReadAsync(stream, (length[0] << 8) | length[1]);
        }

        private static async Task<byte[]> ReadAsync(Stream stream, int count)
        {
            var buffer = new byte[count];
            for (int read = 0; read < count;)
            {
                int n = await stream.ReadAsync(buffer, read, count - read);
                if (n == 0)
                {
                    return null;
                }

                read += n;
            }

            return buffer;
        }

        private void Deliver(string service, string token, string payload)
        {
            var notification = new DeliveredNotification(service, token, payload);
            delivered.Enqueue(notification);
            Console.WriteLine(notification);
            Delivered?.Invoke(notification);
        }

        private sealed class Stopper : IDisposable
        {
            private readonly Action stop;

            public Stopper(Action stop) => this.stop = stop;

            public void Dispose() => stop();
        }
    }
}
