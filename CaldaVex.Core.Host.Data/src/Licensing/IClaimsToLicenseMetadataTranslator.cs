/*
 * Declares the conversion of a sequence of claims into license metadata entries.
 */
using System.Collections.Generic;
using System.Security.Claims;

namespace CaldaVex.Core.Host.Data.Licensing
{
  public interface IClaimsToLicenseMetadataTranslator
  {
	  IEnumerable<ILicenseMetadata> CreateLicenseMetadata(IEnumerable<Claim> claims);
  }
}
