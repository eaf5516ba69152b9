namespace CaldaVex.Core.Tests.Host
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Configuration;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Security.Cryptography;
    using System.ServiceModel;
    using System.Threading.Tasks;

    using CaldaVex.Core.Common.Concurrency.Tap;
    using CaldaVex.Core.Common.Configuration;
    using CaldaVex.Core.Common.Identity;
    using CaldaVex.Core.Common.Monitoring;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.FrontEnd.UserServices;
    using CaldaVex.Core.FrontEnd.UserServices.FileTransfer;
    using CaldaVex.Core.FrontEnd.Mobile.Session;
    using CaldaVex.Core.FrontEnd.Session;
    using CaldaVex.Core.FrontEnd.UserServices.Session;
    using CaldaVex.Core.Host;
    using CaldaVex.Core.Host.Configuration;
    using CaldaVex.Core.Host.Modules.Mobile.Services;
    using CaldaVex.Core.Host.Transport;
    using CaldaVex.Core.Tests.FrontEnd;
    using Microsoft.IdentityModel.Tokens;
    using CaldaVex.Core.Tests.Common;
    using Xunit;

    /// <summary>
    ///     The mobile file transfer service the host opens on the session service port, called over HTTP on a free
    ///     loopback port, and through the web module's WebSocket listener: the requests it refuses, each answered with
    ///     its error response.
    /// </summary>
    public sealed class FileTransferServiceTests : IDisposable
    {
        private static readonly SecurityKey DownloadKey = new RsaSecurityKey(new RSACryptoServiceProvider(2048));

        private static readonly IFileDownloadTokenHandler FileDownloadTokens = new FileDownloadTokenHandler(
            new JsonWebTokenProvider("host", "filedownload", DownloadKey, TimeSpan.FromMinutes(5)), new JsonWebTokenHandler("host", "filedownload", DownloadKey));

        private static readonly IUserPhotoDownloadTokenHandler PhotoTokens = new UserPhotoDownloadTokenHandler(
            new JsonWebTokenProvider("host", "userphotodownload", DownloadKey, TimeSpan.FromMinutes(5)), new JsonWebTokenHandler("host", "userphotodownload", DownloadKey));

        private readonly UserServicesSessionsManager sessionsManager = new UserServicesSessionsManager(new UserServicesSessionsCache(new InMemoryCounter("Mobile sessions")),
            AutoDouble.Create<IUserServicesSessionFactory>(new List<string>()), new LocalPoolManager(), new GuidUniqueIdProvider(), new GuidUniqueIdProvider(), new DefaultAsyncOperationBuffer(),
            new DisabledSessionExpirationStrategy<IUserServicesSession>(), new UnlimitedSessionLicenseEnforcementPolicy(), new UserServicesSessionsManagerAsyncOperationFactory(), "Mobile",
            "http://localhost", "http://localhost", false, false, false);

        private readonly ServiceHost service;

        private readonly string url;

        public FileTransferServiceTests()
        {
            service = OpenFileTransferService(sessionsManager, out url);
        }

        [Theory]
        [InlineData("GET", "DownloadFileAttachment?filetoken={token}&filedownloadsessionid=unknown", HttpStatusCode.NotFound, "FileDownloadFailed", "InvalidSessionId")]
        [InlineData("GET", "DownloadThumbnail?filetoken=forged&filedownloadsessionid=unknown", HttpStatusCode.BadRequest, "FileDownloadFailed", "InvalidDownloadUrl")]
        [InlineData("GET", "DownloadUserPhoto?token=forged&filedownloadsessionId=unknown", HttpStatusCode.BadRequest, "FileDownloadFailed", "InvalidDownloadUrl")]
        [InlineData("POST", "UploadFile?sessionid=unknown&chatid=sip:room@localhost&filename=a.txt", HttpStatusCode.NotFound, "FileUploadFailed", "InvalidSessionId")]
        [InlineData("POST", "UploadFile?sessionid=unknown&filename=a.txt", HttpStatusCode.BadRequest, "FileUploadFailed", "InvalidUploadQueryString")]
        [InlineData("POST", "SetUserPhoto?sessionid=unknown", HttpStatusCode.NotFound, "FileUploadFailed", "InvalidSessionId")]
        [InlineData("POST", "SetUserPhoto", HttpStatusCode.BadRequest, "FileUploadFailed", "InvalidUploadQueryString")]
        public async Task RefusedRequestIsAnsweredWithItsError(string method, string request, HttpStatusCode status, string error, string description)
        {
            request = request.Replace("{token}", FileDownloadTokens.CreateFileDownloadToken("sip:room@localhost", "file-1"));
            using (var client = new HttpClient())
            {
                var content = new ByteArrayContent(new byte[] { 1 });
                content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                var response = await client.SendAsync(new HttpRequestMessage(new HttpMethod(method), url + request) { Content = content });
                var body = await response.Content.ReadAsStringAsync();

                Assert.Equal(status, response.StatusCode);
                Assert.StartsWith("{\"$type\":\"ErrorResponse\"", body);
                Assert.Contains("\"Description\":\"" + description + "\"", body);
                Assert.Contains("\"Error\":\"" + error + "\"", body);
            }
        }

        [Fact]
        public async Task WebListenerHandsAPlainRequestBelowTheBasePathToTheFileTransferService()
        {
            var web = HostConfiguration.Read(new NameValueCollection { { "web.service.port", "0" }, { "web.service.security.disabled", "True" } }, new ConnectionStringSettingsCollection()).Web;
            var fileTransferService = new FileTransferWebService(sessionsManager, FileDownloadTokens, PhotoTokens, new ImageThumbnailFormatPolicy());
            using (var listener = (WebSocketConnectionListener)new WebSocketConnectionListenerFactory(new CertificateUtilities(), TimestampProvider.Instance)
                .CreateWebListener(web, (requestLine, headers, stream) => fileTransferService.AnswerAsync("/chat/", requestLine, headers, stream)))
            using (var client = new HttpClient())
            {
                listener.Start();
                var response = await client.GetAsync(string.Format("http://localhost:{0}/chat/DownloadFileAttachment?filetoken=forged&filedownloadsessionid=unknown", listener.LocalEndPoint.Port));

                Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
                Assert.Contains("\"Description\":\"InvalidDownloadUrl\"", await response.Content.ReadAsStringAsync());
            }
        }

        public void Dispose()
        {
            service.Close();
            sessionsManager.Dispose();
        }

        /// <summary>
        ///     Opens the mobile file transfer service of the given sessions as the host does, on a free loopback port
        ///     without TLS.
        /// </summary>
        private static ServiceHost OpenFileTransferService(IUserServicesSessionsManager sessions, out string url)
        {
            var port = NetworkHttpClientTests.GetFreePort();
            var configuration = HostConfiguration.Read(new NameValueCollection
            {
                { "mobile.hostname", "localhost" },
                { "mobile.identificationservice.port", port.ToString() },
                { "mobile.identificationservice.security.disabled", "True" }
            }, new ConnectionStringSettingsCollection());
            url = string.Format("http://localhost:{0}/", port);
            return Startup.OpenFileTransferService(configuration.Mobile, new FileTransferWebService(sessions, FileDownloadTokens, PhotoTokens, new ImageThumbnailFormatPolicy()));
        }
    }
}
