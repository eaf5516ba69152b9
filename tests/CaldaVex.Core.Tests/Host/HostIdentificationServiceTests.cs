namespace CaldaVex.Core.Tests.Host
{
    using System;
    using System.Collections.Specialized;
    using System.Configuration;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.ServiceModel;
    using System.Text;
    using System.Threading.Tasks;

    using CaldaVex.Core.Host;
    using CaldaVex.Core.Host.Configuration;
    using CaldaVex.Core.Host.Data.Configuration;
    using CaldaVex.Core.Tests.Common;
    using Xunit;

    /// <summary>
    ///     The mobile identification service the host opens, with a token signing certificate made and stored as the
    ///     README says, called over HTTP on a free loopback port.
    /// </summary>
    public sealed class HostIdentificationServiceTests : IDisposable
    {
        private readonly TokenSigningCertificate certificate = new TokenSigningCertificate();

        private readonly ServiceHost service;

        private readonly string url;

        public HostIdentificationServiceTests()
        {
            var port = NetworkHttpClientTests.GetFreePort();
            var configuration = HostConfiguration.Read(new NameValueCollection
            {
                { "mobile.hostname", "localhost" },
                { "mobile.authentication.certificatethumbprint", certificate.Thumbprint },
                { "mobile.identificationservice.port", port.ToString() },
                { "mobile.identificationservice.security.disabled", "True" }
            }, new ConnectionStringSettingsCollection());
            service = Startup.OpenIdentificationService(configuration.Mobile);
            url = string.Format("http://localhost:{0}/HostIdentificationService/token", port);
        }

        [Fact]
        public async Task IssuedTokenPassesTheMobileLogOnTokenHandler()
        {
            var response = await PostAsync("{\"userName\":\"alice@localhost\",\"password\":\"secret word\"}");
            var token = (await response.Content.ReadAsStringAsync()).Trim('"');
            Assert.True(response.StatusCode == HttpStatusCode.OK, response.StatusCode + ": " + token);

            var identity = Startup.CreateLogOnTokenHandler("mobile", certificate.Thumbprint).ValidateToken(token).ClaimsIdentity;
            var claimTypes = new MobileModuleConfigurationDependencyPolicy().ExpectedIdentityClaimTypes.ToArray();
            Assert.Equal(claimTypes, identity.Claims.Select(c => c.Type).Where(claimTypes.Contains));
            Assert.Equal(new[] { "alice@localhost", "secret word" }, claimTypes.Select(t => identity.FindFirst(t).Value));
        }

        [Fact]
        public async Task EmptyCredentialsAreAnsweredWithAnErrorAndNoToken()
        {
            var response = await PostAsync("{\"userName\":\"alice@localhost\",\"password\":\"\"}");

            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
            Assert.DoesNotContain(".", await response.Content.ReadAsStringAsync());
        }

        public void Dispose()
        {
            service?.Close();
            certificate.Dispose();
        }

        private async Task<HttpResponseMessage> PostAsync(string json)
        {
            using (var client = new HttpClient())
            {
                return await client.PostAsync(url, new StringContent(json, Encoding.UTF8, "application/json"));
            }
        }
    }
}
