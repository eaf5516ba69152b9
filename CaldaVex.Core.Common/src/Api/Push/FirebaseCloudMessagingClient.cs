using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Api.Push
{
    /// <summary>
    /// Sends data messages to Firebase Cloud Messaging through its HTTP interface: a JSON POST naming the device's
    /// registration ID in <c>to</c> and the message in <c>data</c>. The service answers each registration ID with a
    /// message ID or an error. Its HTTP client lives as long as the process.
    /// </summary>
    public sealed class FirebaseCloudMessagingClient
    {
        private readonly Uri url;
        private readonly HttpClient client = new HttpClient();

        /// <summary>
        /// Initializes a new instance of the <see cref="FirebaseCloudMessagingClient"/> class.
        /// </summary>
        /// <param name="url">The URL that messages are posted to.</param>
        public FirebaseCloudMessagingClient(Uri url)
        {
            AssertionHelper.NotNull(url, nameof(url));

            this.url = url;
        }

        /// <summary>
        /// Sends a data message to a device.
        /// </summary>
        /// <param name="registrationId">The registration ID of the device.</param>
        /// <param name="data">The data of the message.</param>
        /// <returns><see langword="null"/> when the service took the message; otherwise the refusal it answered.</returns>
        /// <exception cref="HttpRequestException">The service could not be reached.</exception>
        public async Task<string> SendAsync(string registrationId, IDictionary<string, object> data)
        {
            AssertionHelper.NotNull(registrationId, nameof(registrationId));
            AssertionHelper.NotNull(data, nameof(data));

            var serializer = new JavaScriptSerializer();
            var message = serializer.Serialize(new Dictionary<string, object> { { "to", registrationId }, { "data", data } });
            using (var response = await this.client.PostAsync(this.url, new StringContent(message, Encoding.UTF8, "application/json")))
            {
                var body = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                {
                    return $"HTTP {(int)response.StatusCode} {response.ReasonPhrase}: {body}";
                }

                var result = ((serializer.DeserializeObject(body) as IDictionary<string, object>)?["results"] as IEnumerable)?.OfType<IDictionary<string, object>>().FirstOrDefault();
                if (result == null || !result.ContainsKey("message_id"))
                {
                    return result != null && result.TryGetValue("error", out var error) ? Convert.ToString(error) : "Unexpected answer: " + body;
                }

                Logger.Verbose("Firebase Cloud Messaging at '{0}' took message '{1}' for device '{2}'.", this.url, result["message_id"], registrationId);
                return null;
            }
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return $"[Firebase Cloud Messaging Client: URL='{this.url}']";
        }
    }
}
