using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Monitoring;
using CaldaVex.Core.Common.Network.Http;
using CaldaVex.Core.Common.StreamHandling;
using CaldaVex.Core.Infrastructure.Exchange.Autodiscovery;
using CaldaVex.Core.Infrastructure.Exchange.Runtime;
using CaldaVex.Core.Infrastructure.Exchange.WebService;
using Xunit;

namespace CaldaVex.Core.Tests.Exchange
{
    public class ExchangeHttpTests
    {
        private sealed class FakeHttpClient : IHttpClient
        {
            public readonly Queue<HttpStreamResponseData> Responses = new Queue<HttpStreamResponseData>();
            public readonly List<Uri> Requests = new List<Uri>();

            public Task<HttpStreamResponseData> SendRequestAsync(HttpPullStreamRequestData requestData, CancellationToken cancellationToken)
            {
                Requests.Add(requestData.Uri);
                return Task.FromResult(Responses.Dequeue());
            }

            public Task<HttpStreamResponseData> SendRequestAsync<TData>(HttpPushStreamRequestData<TData> requestData, CancellationToken cancellationToken)
            {
                Requests.Add(requestData.Uri);
                return Task.FromResult(Responses.Dequeue());
            }

            public void AddOrUpdateDefaultRequestHeaders(string name, IEnumerable<string> values)
            {
            }

            public void Dispose()
            {
            }
        }

        private readonly FakeHttpClient http = new FakeHttpClient();

        private void Answer(HttpStatusCode status, string body, Uri location = null)
        {
            var message = new HttpResponseMessage(status);
            message.Headers.Location = location;
            http.Responses.Enqueue(new HttpStreamResponseData(message, new MemoryStream(Encoding.UTF8.GetBytes(body))));
        }

        [Fact]
        public async Task ServerVersionIsReadFromTheServerVersionInfoHeaderOfARawEwsCall()
        {
            Answer(HttpStatusCode.OK,
                   "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Header><h:ServerVersionInfo MajorVersion=\"15\" MinorVersion=\"1\" " +
                   "xmlns:h=\"http://schemas.microsoft.com/exchange/services/2006/types\"/></s:Header><s:Body/></s:Envelope>");
            var resolver = new ExchangeServerVersionResolver(new ExchangeHttpClient(http, new ExchangeWebServicesAuthenticationStrategy(), new AsyncStreamReader()));
            resolver.Initialize("https://mail.example.test/EWS/Exchange.asmx");

            var version = await resolver.GetVersionAsync();

            Assert.Equal(15, version.MajorVersion);
            Assert.Equal(1, version.MinorVersion);
            Assert.Equal(new Uri("https://mail.example.test/EWS/Exchange.asmx"), Assert.Single(http.Requests));
        }

        [Fact]
        public async Task AutodiscoverRedirectStatusGivesAUrlRedirectAndAnUnauthorizedStatusFailsAsAccessDenied()
        {
            var service = new AutodiscoverService(http, new AutodiscoverRequestSerializer(), new AutodiscoverResponseSerializer(),
                                                  new AutodiscoverResponseDataConverter(), EmptyCounter.Counter);
            Answer(HttpStatusCode.Found, string.Empty, new Uri("https://mail.example.test/autodiscover/autodiscover.svc"));
            Answer(HttpStatusCode.Unauthorized, "denied");

            var redirect = Assert.IsType<UrlRedirectUserSettingsResult>(await service.GetUserSettingsAsync("alice@example.test", "https://example.test/autodiscover/autodiscover.svc"));
            var failure = await Assert.ThrowsAsync<AutodiscoverServiceException>(() => service.GetUserSettingsAsync("alice@example.test", redirect.RedirectTarget));

            Assert.Equal("https://mail.example.test/autodiscover/autodiscover.svc", redirect.RedirectTarget);
            Assert.Equal(AutodiscoverFailureReason.AccessDenied, failure.FailureReason);
            Assert.Equal("denied", failure.ResponseContent);
        }
    }
}
