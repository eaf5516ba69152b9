using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Configuration
{
    /// <summary>
    /// Reads certificates that an assembly carries as embedded resources (DER or PEM encoded).
    /// </summary>
    public static class EmbeddedCertificateProvider
    {
        /// <summary>
        /// Reads the certificate from the given embedded resource.
        /// </summary>
        /// <param name="assembly">The assembly that holds the resource.</param>
        /// <param name="resourceName">The full name of the resource.</param>
        /// <returns>A task that completes with the certificate.</returns>
        /// <exception cref="CertificateRetrievalException">Thrown when the resource is missing or holds no certificate.</exception>
        public static async Task<ICertificate> GetEmbeddedCertificateAsync(Assembly assembly, string resourceName)
        {
            AssertionHelper.NotNull(assembly, nameof(assembly));
            AssertionHelper.NotNullOrEmpty(resourceName, nameof(resourceName));

            byte[] certificateData;

            using (Stream resourceStream = assembly.GetManifestResourceStream(resourceName))
            {
                if (resourceStream == null)
                {
                    throw new CertificateRetrievalException(string.Format("Could not retrieve the embedded certificate as assembly '{0}' has no resource named '{1}'.", assembly.GetName().Name, resourceName));
                }

                using (MemoryStream memoryStream = new MemoryStream())
                {
                    await resourceStream.CopyToAsync(memoryStream).ConfigureAwait(false);
                    certificateData = memoryStream.ToArray();
                }
            }

            try
            {
                ICertificate certificate = new X509CertificateWrapper(new X509Certificate2(certificateData));

                Logger.Verbose("Read embedded certificate '{0}' from resource '{1}' of assembly '{2}'.", certificate, resourceName, assembly.GetName().Name);

                return certificate;
            }
            catch (CryptographicException exception)
            {
                throw new CertificateRetrievalException(string.Format("Could not retrieve the embedded certificate as resource '{0}' of assembly '{1}' holds no readable certificate.", resourceName, assembly.GetName().Name), exception);
            }
        }
    }
}
