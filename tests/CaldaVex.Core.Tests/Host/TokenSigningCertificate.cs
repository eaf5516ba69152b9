namespace CaldaVex.Core.Tests.Host
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Security.Claims;
    using System.Security.Cryptography.X509Certificates;

    using CaldaVex.Core.Common.Identity;
    using CaldaVex.Core.Host;
    using Microsoft.IdentityModel.Tokens;
    using Xunit;

    /// <summary>
    ///     A token signing certificate made and stored as the README says (openssl's 2048-bit key, Mono's makecert and
    ///     certmgr, the user's personal store), removed from the store when disposed.
    /// </summary>
    internal sealed class TokenSigningCertificate : IDisposable
    {
        private readonly string directory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "cvx-token-" + Guid.NewGuid().ToString("N"))).FullName;

        private static readonly Random Serials = new Random();

        private readonly X509Certificate2 certificate;

        public TokenSigningCertificate()
        {
            // Mono's store now and then holds a key that certmgr imported without a usable private key (about one in
            // twenty); such a certificate is removed and made again.
            for (var attempt = 1; ; attempt++)
            {
                Run("openssl", "genrsa -out token.pem 2048");
                Run("openssl", "rsa -in token.pem -outform PVK -pvk-none -out token.pvk");
                // An odd serial number of its own: makecert writes a serial's bytes lowest first, and openssl refuses one whose
                // lowest byte is zero, as makecert's random ones now and then are.
                Run("makecert", "-r -n \"CN=CaldaVex test token signing\" -# " + (Serials.Next(1, int.MaxValue) | 1) + " -sv token.pvk -p12 token.pfx secret token.cer");
                Run("certmgr", "-importKey -c -p secret My token.pfx");
                Run("certmgr", "-add -c -p secret My token.pfx");
                // The public part only: a private key loaded here (from the .pfx) is one Mono deletes from the key store when
                // it is finalized.
                Run("openssl", "pkcs12 -in token.pfx -passin pass:secret -nokeys -out token.crt");
                Run("openssl", "x509 -in token.crt -outform DER -out token.der");
                certificate = new X509Certificate2(Path.Combine(directory, "token.der"));
                if (HasPrivateKeyInStore() || attempt == 5)
                {
                    Assert.True(HasPrivateKeyInStore(), "The store holds no usable private key of the token signing certificate.");
                    return;
                }

                RemoveFromStore();
            }
        }

        public string Thumbprint => certificate.Thumbprint;

        /// <summary>
        ///     A log-on token of the given audience naming the user's name and password, signed with the certificate's private
        ///     key from the store, as the host signs its own.
        /// </summary>
        public string CreateLogOnToken(string audience, string userName, string password)
        {
            return new JsonWebTokenProvider(Startup.TokenIssuer, audience, new X509SecurityKey(StoredWithPrivateKey()), TimeSpan.FromHours(1)).CreateToken(new[]
            {
                new Claim("http://schemas.zalvono.com/identity/claims/username", userName), new Claim("http://schemas.zalvono.com/identity/claims/password", password)
            });
        }

        public void Dispose()
        {
            RemoveFromStore();
            Directory.Delete(directory, true);
        }

        private bool HasPrivateKeyInStore() => StoredWithPrivateKey() != null;

        /// <summary>
        ///     The certificate as the user's personal store holds it with its private key, or null.
        /// </summary>
        private X509Certificate2 StoredWithPrivateKey()
        {
            var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            try
            {
                return store.Certificates.Find(X509FindType.FindByThumbprint, certificate.Thumbprint, false).Cast<X509Certificate2>().FirstOrDefault(stored => stored.HasPrivateKey);
            }
            finally
            {
                store.Close();
            }
        }

        private void RemoveFromStore()
        {
            var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            store.Remove(certificate);
            store.Close();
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
