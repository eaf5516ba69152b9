using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;

namespace CaldaVex.Core.Host.Data.Licensing
{
  /// <summary>
  /// Represents a claims to license metadata translator.
  /// </summary>
  public sealed class ClaimsToLicenseMetadataTranslator
    : IClaimsToLicenseMetadataTranslator
  {
    /// <summary>
    /// Creates the license metadata from the given claims.
    /// </summary>
    /// <param name="claims">The claims.</param>
    /// <returns>The license metadata.</returns>
    public IEnumerable<ILicenseMetadata> CreateLicenseMetadata(IEnumerable<Claim> claims)
    {
      AssertionHelper.NotNull(claims, "claims");

      // Takes the first standard name claim only, with an exact case-sensitive type match. Any
      // later name claims are ignored.
      Claim licenseHolderName = claims.FirstOrDefault(claim => claim.Type.Equals(ClaimTypes.Name, StringComparison.Ordinal));
      if (licenseHolderName == null)
      {
        // A token without a holder name yields no metadata. This is not an error.
        return Enumerable.Empty<ILicenseMetadata>();
      }

      string name = licenseHolderName.Value;
      if (string.IsNullOrEmpty(name))
      {
        // An empty name is treated as malformed. The token handler maps this ArgumentException to
        // an invalid-license-properties failure.
        throw new ArgumentException("Could not extract license metadata as the license holder name is not specified in the claim.");
      }

      return new LicenseHolderMetadata(name).ToEnumerable();
    }
  }
}
