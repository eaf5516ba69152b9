namespace CaldaVex.Core.Tests.Host
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Security.Cryptography.X509Certificates;

    using Xunit;

    /// <summary>
    ///     A token signing certificate made and stored as the README says (openssl's 2048-bit key, Mono's makecert and
    ///     certmgr, the user's personal store), removed from the store when disposed.
    /// </summary>
    internal sealed class TokenSigningCertificate : IDisposable
    {
        private readonly string directory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "cvx-token-" + Guid.NewGuid().ToString("N"))).FullName;

        private readonly X509Certificate2 certificate;

        public TokenSigningCertificate()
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
        }

        public string Thumbprint => certificate.Thumbprint;

        public void Dispose()
        {
            var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            store.Remove(certificate);
            store.Close();
            Directory.Delete(directory, true);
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
