using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Identity;
using CaldaVex.Core.Common.Logging;
using System;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Microsoft.IdentityModel.Tokens;
using CaldaVex.Core.Common.Configuration;

namespace CaldaVex.Core.Host.Data.Licensing
{
  /// <summary>
  /// Represents a license token handler factory.
  /// </summary>
  public sealed class LicenseTokenHandlerFactory
  {
    /// <summary>
    /// The embedded signing certificate resource name.
    /// </summary>
    private const string EmbeddedSigningCertificateResourceName = "CaldaVex.Core.Host.Data.Licensing.LicenseIssuerPublicCertificate.cer";

    /// <summary>
    /// The license issuer.
    /// </summary>
    private const string LicenseIssuer = "issuer.licensing.example";

    /// <summary>
    /// The license audience.
    /// </summary>
    private const string LicenseAudience = "connector.service@licensing.example";

    /// <summary>
    /// Initializes the license token handler factory.
    /// </summary>
    /// <returns>An awaitable task.</returns>
    /// <exception cref="LicenseTokenHandlerFactoryInitializationException">
    /// Thrown if the license token handler factory cannot be initialized.
    /// </exception>
    public async Task InitializeAsync()
    {
      try
      {
        // The public certificate is loaded from this assembly's embedded resources. The resource
        // name must match the project's default namespace plus the folder path.
        ICertificate signingCertificate = await EmbeddedCertificateProvider.GetEmbeddedCertificateAsync(Assembly.GetExecutingAssembly(), EmbeddedSigningCertificateResourceName);
        // Only the public key is needed, because tokens are verified here, not issued.
        this.signingKey = new X509SecurityKey(signingCertificate.X509Certificate);
        Logger.Info("Initialized license token handler factory with certificate '{0}'.", signingCertificate);
      }
      catch (CertificateRetrievalException ex)
      {
        // Both failure kinds are wrapped in one exception type, so callers need to handle a single
        // exception for startup failure.
        throw new LicenseTokenHandlerFactoryInitializationException("Could not initialize license token handler factory as the signing certificate could not be retrieved. See the inner exception for details.", ex);
      }
      catch (CryptographicException ex)
      {
        throw new LicenseTokenHandlerFactoryInitializationException("Could not initialize license token handler factory as the signing certificate cannot be used as a signing key. See the inner exception for details.", ex);
      }
    }

    /// <summary>
    /// Creates a license token handler.
    /// </summary>
    /// <returns>The license token handler.</returns>
    /// <exception cref="System.InvalidOperationException">
    /// Thrown if the license token handler factory has not been initialized.
    /// </exception>
    public ILicenseTokenHandler CreateLicenseTokenHandler()
    {
      // InitializeAsync must finish before this is called. The signing key stays null until it
      // succeeds.
      if (this.signingKey == null)
      {
        throw new InvalidOperationException("Cannot create a license token handler as the signing certificate has not been initialized.");
      }

      // Tokens are accepted only if both the issuer and the audience match these constants exactly
      // and the signature checks against the embedded key.
      ITokenHandler tokenHandler = new JsonWebTokenHandler(LicenseIssuer, LicenseAudience, this.signingKey);
      // A new handler and new translators are built on each call. They hold no state that is
      // shared between handlers.
      IClaimsToLicenseTranslator claimsToLicenseTranslator = new ClaimsToLicenseTranslator();
      IClaimsToLicenseMetadataTranslator claimsToLicenseMetadataTranslator = new ClaimsToLicenseMetadataTranslator();
      return new LicenseTokenHandler(tokenHandler, claimsToLicenseTranslator, claimsToLicenseMetadataTranslator);
    }

    /// <summary>
    /// The signing key.
    /// </summary>
    private X509SecurityKey signingKey;
  }
}
