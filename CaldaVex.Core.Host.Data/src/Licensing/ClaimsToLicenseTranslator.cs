using CaldaVex.Core.Common.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;

namespace CaldaVex.Core.Host.Data.Licensing
{
  /// <summary>
  /// Provides methods to translate claims to licenses.
  /// </summary>
  public sealed class ClaimsToLicenseTranslator
    : IClaimsToLicenseTranslator
  {
    /// <summary>
    /// Creates licenses from the given claims.
    /// </summary>
    /// <param name="claims">The claims.</param>
    /// <returns>The licenses.</returns>
    public IEnumerable<ILicense> CreateLicenses(IEnumerable<Claim> claims)
    {
      AssertionHelper.NotNull(claims, "claims");

      // Claim types are matched ordinally, so a type that differs only in case is ignored. Each
      // query is lazy and runs over the claims again when it is enumerated.
      var featureClaims = claims.Where(claim => claim.Type.Equals("http://schemas.zalvono.com/claims/v1/feature", StringComparison.Ordinal));
      var unlimitedDeviceCapacityClaims = claims.Where(claim => claim.Type.Equals("http://schemas.zalvono.com/claims/v1/mobile/capacity/unlimited", StringComparison.Ordinal));
      var limitedDeviceCapacityClaims = claims.Where(claim => claim.Type.Equals("http://schemas.zalvono.com/claims/v1/mobile/capacity/limited", StringComparison.Ordinal));
      var unlimitedUserCapacityClaims = claims.Where(claim => claim.Type.Equals("http://schemas.zalvono.com/claims/v1/user/capacity/unlimited", StringComparison.Ordinal));
      var limitedUserCapacityClaims = claims.Where(claim => claim.Type.Equals("http://schemas.zalvono.com/claims/v1/user/capacity/limited", StringComparison.Ordinal));

      // The output order is modules, then limited devices, then unlimited devices, then limited
      // users, then unlimited users. Duplicate claims give duplicate licenses, and nothing removes
      // them.
      return featureClaims
        .Select(CreateModuleLicenseFromClaim)
        .Concat(limitedDeviceCapacityClaims.Select(CreateLimitedDeviceCapacityLicenseFromClaim))
        .Concat(unlimitedDeviceCapacityClaims.Select(CreateUnlimitedDeviceCapacityLicenseFromClaim))
        .Concat(limitedUserCapacityClaims.Select(CreateLimitedUserCapacityLicenseFromClaim))
        .Concat(unlimitedUserCapacityClaims.Select(CreateUnlimitedUserCapacityLicenseFromClaim))
        .Where(license => license != null)
        .ToList();
    }

    /// <summary>
    /// Creates a module license.
    /// </summary>
    /// <param name="featureClaim">The feature claim.</param>
    /// <returns>The module license.</returns>
    private static ILicense CreateModuleLicenseFromClaim(Claim featureClaim)
    {
      AssertionHelper.NotNull(featureClaim, "featureClaim");

      // Feature values are matched case-sensitively. For example, "mobile" is not recognised.
      switch (featureClaim.Value)
      {
        case MobileFeatureClaimValue:
          return new MobileModuleLicense();
        case WebFeatureClaimValue:
          return new WebModuleLicense();
        case ApiFeatureClaimValue:
          return new ApiModuleLicense();
        default:
          // Unknown features are skipped rather than rejected, so new feature values do not break
          // older readers.
          return null;
      }
    }

    /// <summary>
    /// Creates a unlimited device capacity license from the given claim.
    /// </summary>
    /// <param name="claim">The claim to generate the license from.</param>
    /// <returns>The device capacity license or <c>null</c> if the claim value is false.</returns>
    /// <exception cref="ArgumentException">Thrown if the claim cannot be converted into a unlimited device capacity license.</exception>
    private static ILicense CreateUnlimitedDeviceCapacityLicenseFromClaim(Claim claim)
    {
      AssertionHelper.NotNull(claim, "claim");

      bool isUnlimitedValue;
      // bool.TryParse accepts "true" and "false" in any case, with surrounding whitespace.
      // Anything else makes the whole token fail.
      if (!bool.TryParse(claim.Value, out isUnlimitedValue))
      {
        throw new ArgumentException("Cannot create unlimited device capacity license from claim as the value '" + claim.Value + "' is invalid.", "claim");
      }

      if (!isUnlimitedValue)
      {
        // An explicit "false" grants nothing, but it is still a valid claim.
        return null;
      }

      return new UnlimitedDeviceCapacityLicense();
    }

    /// <summary>
    /// Creates a unlimited user capacity license from the given claim.
    /// </summary>
    /// <param name="claim">The claim to generate the license from.</param>
    /// <returns>The user capacity license or <c>null</c> if the claim value is false.</returns>
    /// <exception cref="ArgumentException">Thrown if the claim cannot be converted into a user capacity license.</exception>
    private static ILicense CreateUnlimitedUserCapacityLicenseFromClaim(Claim claim)
    {
      AssertionHelper.NotNull(claim, "claim");

      bool isUnlimitedValue;
      if (!bool.TryParse(claim.Value, out isUnlimitedValue))
      {
        throw new ArgumentException("Cannot create unlimited user capacity license from claim as the value '" + claim.Value + "' is invalid.", "claim");
      }

      if (!isUnlimitedValue)
      {
        return null;
      }

      return new UnlimitedUserCapacityLicense();
    }

    /// <summary>
    /// Creates a limited device capacity license from the given claim.
    /// </summary>
    /// <param name="claim">The claim to generate the license from.</param>
    /// <returns>The device capacity license.</returns>
    /// <exception cref="ArgumentException">Thrown if the claim cannot be converted into a limited device capacity license.</exception>
    private static ILicense CreateLimitedDeviceCapacityLicenseFromClaim(Claim claim)
    {
      AssertionHelper.NotNull(claim, "claim");

      int userCapacity;
      // Only whole numbers that fit in Int32 are accepted. For example, "10" gives 10, while
      // "10.5" or "3000000000" throw.
      if (!int.TryParse(claim.Value, out userCapacity))
      {
        throw new ArgumentException("Cannot create limited device capacity license from the given claim as the claim value " + claim.Value + " is not an integer.", "claim");
      }

      // Zero and negative counts are rejected, so every limited license adds at least 1 to the
      // summed capacity.
      if (userCapacity <= 0)
      {
        throw new ArgumentException("Cannot create limited device capacity license from the given claim as the claim value " + claim.Value + " is not a positive integer.", "claim");
      }

      return new LimitedDeviceCapacityLicense(userCapacity);
    }

    /// <summary>
    /// Creates a limited user capacity license from the given claim.
    /// </summary>
    /// <param name="claim">The claim to generate the license from.</param>
    /// <returns>The user capacity license.</returns>
    /// <exception cref="ArgumentException">Thrown if the claim cannot be converted into a user capacity license.</exception>
    private static ILicense CreateLimitedUserCapacityLicenseFromClaim(Claim claim)
    {
      AssertionHelper.NotNull(claim, "claim");

      int userCapacity;
      // Same parsing rules as the device capacity claim.
      if (!int.TryParse(claim.Value, out userCapacity))
      {
        throw new ArgumentException("Cannot create limited user capacity license from the given claim as the claim value " + claim.Value + " is not an integer.", "claim");
      }

      if (userCapacity <= 0)
      {
        // A count of 0 is an error here. It does not mean the claim is absent.
        throw new ArgumentException("Cannot create limited user capacity license from the given claim as the claim value " + claim.Value + " is not a positive integer.", "claim");
      }

      return new LimitedUserCapacityLicense(userCapacity);
    }

    /// <summary>
    /// The value of the mobile feature claim.
    /// </summary>
    private const string MobileFeatureClaimValue = "Mobile";

    /// <summary>
    /// The value of the web feature claim.
    /// </summary>
    private const string WebFeatureClaimValue = "Web";

    /// <summary>
    /// The value of the API feature claim.
    /// </summary>
    private const string ApiFeatureClaimValue = "Api";
  }
}
