using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Network.Http;
using Xunit;
using HttpMethod = System.Net.Http.HttpMethod;

namespace CaldaVex.Core.Tests.Common
{
    public sealed class NetworkHttpClientTests
    {
        [Fact]
        public async Task PushedBodyAndDefaultHeadersReachTheServerAndTheAnswerComesBackAsAStream()
        {
            int port = GetFreePort();

            using (var listener = new HttpListener())
            using (var client = new HttpClient())
            {
                listener.Prefixes.Add("http://localhost:" + port + "/");
                listener.Start();
                Task<string> served = ServeOnceAsync(listener);

                client.AddOrUpdateDefaultRequestHeaders("Authorization", new[] { "Bearer t1" });
                var request = new HttpPushStreamRequestData<string>(HttpMethod.Post, new System.Uri("http://localhost:" + port + "/ews"), new Dictionary<string, string> { { "X-AnchorMailbox", "a@example.test" } }, (stream, data) => stream.WriteAsync(Encoding.UTF8.GetBytes(data), 0, data.Length), MediaTypeHeaderValue.Parse("text/xml; charset=utf-8"), "<soap/>");

                using (HttpStreamResponseData response = await client.SendRequestAsync(request, CancellationToken.None))
                {
                    Assert.Equal(HttpStatusCode.Accepted, response.StatusCode);
                    Assert.Equal("text/plain", response.ContentType.MediaType);
                    Assert.Equal("done", await new StreamReader(response.Data).ReadToEndAsync());
                }

                Assert.Equal("POST /ews text/xml; charset=utf-8 Bearer t1 a@example.test <soap/>", await served);
            }
        }

        [Fact]
        public async Task ServerThatCannotBeReachedFailsAsAnHttpRequestException()
        {
            using (var client = new HttpClient())
            {
                var request = new HttpPullStreamRequestData(HttpMethod.Get, new System.Uri("http://localhost:" + GetFreePort() + "/"), new Dictionary<string, string>(), null, null);

                await Assert.ThrowsAsync<CaldaVex.Core.Common.Network.Http.HttpRequestException>(() => client.SendRequestAsync(request, CancellationToken.None));
            }
        }

        private static async Task<string> ServeOnceAsync(HttpListener listener)
        {
            HttpListenerContext context = await listener.GetContextAsync();
            string body = await new StreamReader(context.Request.InputStream).ReadToEndAsync();
            string seen = string.Join(" ", context.Request.HttpMethod, context.Request.Url.AbsolutePath, context.Request.ContentType, context.Request.Headers["Authorization"], context.Request.Headers["X-AnchorMailbox"], body);

            context.Response.StatusCode = 202;
            context.Response.ContentType = "text/plain";
            byte[] answer = Encoding.UTF8.GetBytes("done");
            await context.Response.OutputStream.WriteAsync(answer, 0, answer.Length);
            context.Response.Close();

            return seen;
        }

        internal static int GetFreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            return port;
        }
    }
}
