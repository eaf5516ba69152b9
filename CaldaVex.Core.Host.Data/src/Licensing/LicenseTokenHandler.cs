/*
 * Turns a license token string into a LicenseCollection. The injected token handler validates the
 * token first. CreateLicenseCollection then passes the resulting identity's claims to the license
 * translator and to the metadata translator, and combines their output with the token's validity
 * window. Failures inside the try blocks leave as a LicenseTokenValidationException that carries a
 * failure reason: an ArgumentException during validation becomes InvalidToken, each listed
 * TokenValidationException reason gets its own mapping, and an ArgumentException while building
 * licenses becomes InvalidLicenseProperties. The three collaborators are set once in the
 * constructor and only read afterwards.
 */
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Identity;
using CaldaVex.Core.Common.Logging;
using System;

namespace CaldaVex.Core.Host.Data.Licensing
{
  /// <summary>
  /// Represents the license token handler.
  /// </summary>
  public sealed class LicenseTokenHandler : ILicenseTokenHandler
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="LicenseTokenHandler" /> class.
    /// </summary>
    /// <param name="tokenHandler">A token handler.</param>
    /// <param name="claimsToLicenseTranslator">The claims to license translator.</param>
    /// <param name="claimsToLicenseMetadataTranslator">The claims to license metadata translator.</param>
    public LicenseTokenHandler(ITokenHandler tokenHandler, IClaimsToLicenseTranslator claimsToLicenseTranslator, IClaimsToLicenseMetadataTranslator claimsToLicenseMetadataTranslator)
    {
      // All three collaborators are checked here, so ValidateLicenseToken and
      // CreateLicenseCollection use them without further null checks.
      AssertionHelper.NotNull(tokenHandler, "tokenHandler");
      AssertionHelper.NotNull(claimsToLicenseTranslator, "claimsToLicenseTranslator");
      AssertionHelper.NotNull(claimsToLicenseMetadataTranslator, "claimsToLicenseMetadataTranslator");

      this.tokenHandler = tokenHandler;
      this.claimsToLicenseTranslator = claimsToLicenseTranslator;
      this.claimsToLicenseMetadataTranslator = claimsToLicenseMetadataTranslator;
    }

    /// <summary>
    /// Validates the license token and generates a license collection.
    /// </summary>
    /// <param name="licenseToken">The license token.</param>
    /// <returns>The license collection.</returns>
    /// <exception cref="LicenseTokenValidationException">Thrown if the license token is invalid.</exception>
    public LicenseCollection ValidateLicenseToken(string licenseToken)
    {
      // This check runs before the try block, so whatever the assertion throws is not converted
      // into a LicenseTokenValidationException.
      AssertionHelper.NotNullOrEmpty(licenseToken, "licenseToken");

      try
      {
        TokenValidationResult tokenValidationResult = this.tokenHandler.ValidateToken(licenseToken);
        Logger.Verbose("Extracting license collection from validated token result '{0}'.", tokenValidationResult);

        // A LicenseTokenValidationException raised by CreateLicenseCollection passes through
        // unchanged, because it derives directly from Exception and neither catch clause below
        // matches it.
        return this.CreateLicenseCollection(tokenValidationResult);
      }
      catch (ArgumentException ex)
      {
        // CreateLicenseCollection converts its own ArgumentExceptions, so one caught here comes
        // from token validation or logging and is reported as InvalidToken.
        throw new LicenseTokenValidationException("Could not validate the license token as it has an invalid format. See the inner exception for details.", ex, LicenseTokenValidationFailureReason.InvalidToken);
      }
      catch (TokenValidationException ex)
      {
        // Several token reasons collapse onto one license reason: audience, issuer and lifetime
        // problems all become InvalidTokenProperties, while invalid, missing or unknown-authority
        // signatures all become InvalidSignature.
        switch (ex.FailureReason)
        {
          case TokenValidationFailureReason.Expired:
            throw new LicenseTokenValidationException("Could not validate the license token as it has expired. See the inner exception for details.", ex, LicenseTokenValidationFailureReason.Expired);
          case TokenValidationFailureReason.InvalidAudience:
            throw new LicenseTokenValidationException("Could not validate the license token as it has been issued to an unknown audience. See the inner exception for details.", ex, LicenseTokenValidationFailureReason.InvalidTokenProperties);
          case TokenValidationFailureReason.InvalidIssuer:
            throw new LicenseTokenValidationException("Could not validate the license token as it has been issued by an unknown issuer. See the inner exception for details.", ex, LicenseTokenValidationFailureReason.InvalidTokenProperties);
          case TokenValidationFailureReason.InvalidLifetime:
            throw new LicenseTokenValidationException("Could not validate license token as its lifetime is invalid. See the inner exception for details.", ex, LicenseTokenValidationFailureReason.InvalidTokenProperties);
          case TokenValidationFailureReason.InvalidSignature:
            throw new LicenseTokenValidationException("Could not validate license token as it does not have a valid signature. See the inner exception for details.", ex, LicenseTokenValidationFailureReason.InvalidSignature);
          case TokenValidationFailureReason.NoExpirationTooFarInTheFuture:
            // The token-level NoExpirationTooFarInTheFuture reason is reported to callers simply
            // as NoExpiration.
            throw new LicenseTokenValidationException("Could not validate the license token as it has no expiration date, it may have been issued too far in the future. See the inner exception for details.", ex, LicenseTokenValidationFailureReason.NoExpiration);
          case TokenValidationFailureReason.NoSignature:
            throw new LicenseTokenValidationException("Could not validate license token as it does not have a signature. See the inner exception for details.", ex, LicenseTokenValidationFailureReason.InvalidSignature);
          case TokenValidationFailureReason.NotYetValid:
            throw new LicenseTokenValidationException("Could not validate the license token as it is not valid yet. See the inner exception for details.", ex, LicenseTokenValidationFailureReason.NotYetValid);
          case TokenValidationFailureReason.UnknownSigningAuthority:
            throw new LicenseTokenValidationException("Could not validate the license token as it has been signed by an unknown authority. See the inner exception for details.", ex, LicenseTokenValidationFailureReason.InvalidSignature);
        }

        // Any failure reason not listed in the switch falls through to this generic InvalidToken
        // error.
        throw new LicenseTokenValidationException("Could not validate license token as the token is invalid. See the inner exception for details.", ex, LicenseTokenValidationFailureReason.InvalidToken);
      }
    }

    /// <summary>
    /// Creates the license collection from the given token validation result.
    /// </summary>
    /// <param name="tokenValidationResult">The token validation result.</param>
    /// <returns>The license collection.</returns>
    private LicenseCollection CreateLicenseCollection(TokenValidationResult tokenValidationResult)
    {
      AssertionHelper.NotNull(tokenValidationResult, "tokenValidationResult");

      try
      {
        // Both translators read the same claims independently; for example, a feature claim with
        // value "Web" plus a name claim yields one WebModuleLicense and one LicenseHolderMetadata.
        var claims = tokenValidationResult.ClaimsIdentity.Claims;
        var licenses = this.claimsToLicenseTranslator.CreateLicenses(claims);
        var licenseMetadata = this.claimsToLicenseMetadataTranslator.CreateLicenseMetadata(claims);
        // LicenseCollection throws an ArgumentException when ValidFrom is later than ValidUntil,
        // and the catch below converts that as well.
        return new LicenseCollection(licenses, tokenValidationResult.ValidFrom, tokenValidationResult.ValidUntil, licenseMetadata);
      }
      catch (ArgumentException ex)
      {
        // Covers claim values the translators reject with an ArgumentException, such as a limited
        // capacity claim of "0" or "abc", an unlimited claim that is not a boolean, or an empty
        // name claim.
        throw new LicenseTokenValidationException("Could not generate the licenses from the given token as some required claims are missing or invalid. See the inner exception for details.", ex, LicenseTokenValidationFailureReason.InvalidLicenseProperties);
      }
    }

    /// <summary>
    /// The claims to license translator.
    /// </summary>
    private readonly IClaimsToLicenseTranslator claimsToLicenseTranslator;

    /// <summary>
    /// The claims to license metdata translator.
    /// </summary>
    private readonly IClaimsToLicenseMetadataTranslator claimsToLicenseMetadataTranslator;

    /// <summary>
    /// The token handler.
    /// </summary>
    private readonly ITokenHandler tokenHandler;
  }
}
