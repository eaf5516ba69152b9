namespace CaldaVex.Core.Tests.Host
{
    using System;
    using System.Collections.Specialized;
    using System.Configuration;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Security.Cryptography.X509Certificates;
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
    ///     README says (openssl's 2048-bit key, Mono's makecert and certmgr), called over HTTP on a free loopback port.
    /// </summary>
    public sealed class HostIdentificationServiceTests : IDisposable
    {
        private readonly string directory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "cvx-identification-" + Guid.NewGuid().ToString("N"))).FullName;

        private readonly X509Certificate2 certificate;

        private readonly ServiceHost service;

        private readonly string url;

        public HostIdentificationServiceTests()
        {
            Run("openssl", "genrsa -out token.pem 2048");
            Run("openssl", "rsa -in token.pem -outform PVK -pvk-none -out token.pvk");
            Run("makecert", "-r -n \"CN=CaldaVex test token signing\" -sv token.pvk -p12 token.pfx secret token.cer");
            Run("certmgr", "-importKey -c -p secret My token.pfx");
            Run("certmgr", "-add -c -p secret My token.pfx");
            // The public part only: a private key loaded here (from the .pfx) is one Mono deletes from the key store when it
            // is finalized.
            Run("openssl", "pkcs12 -in token.pfx -passin pass:secret -nokeys -out token.crt");
            Run("openssl", "x509 -in token.crt -outform DER -out token.der");
            certificate = new X509Certificate2(Path.Combine(directory, "token.der"));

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
            var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            store.Remove(certificate);
            store.Close();
            Directory.Delete(directory, true);
        }

        private async Task<HttpResponseMessage> PostAsync(string json)
        {
            using (var client = new HttpClient())
            {
                return await client.PostAsync(url, new StringContent(json, Encoding.UTF8, "application/json"));
            }
        }

        private void Run(string tool, string arguments)
        {
            var start = new ProcessStartInfo(tool, arguments) { WorkingDirectory = directory, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (var process = Process.Start(start))
            {
                var output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                Assert.True(process.ExitCode == 0, tool + " " + arguments + ": " + output);
            }
        }
    }
}
