/*
 * Declares the conversion of a sequence of claims into ILicense objects.
 */
using System.Collections.Generic;
using System.Security.Claims;

namespace CaldaVex.Core.Host.Data.Licensing
{
  public interface IClaimsToLicenseTranslator
  {
	  IEnumerable<ILicense> CreateLicenses(IEnumerable<Claim> claims);
  }
}
