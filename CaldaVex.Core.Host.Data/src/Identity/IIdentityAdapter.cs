/*
 * Declares an async mapping from a ClaimsIdentity plus string-keyed headers to a ClaimsIdentity.
 */
using System.Collections.Generic;
using System.Security.Claims;
using System.Threading.Tasks;

namespace CaldaVex.Core.Host.Data.Identity
{
  public interface IIdentityAdapter
  {
	  Task<ClaimsIdentity> ResolveIdentityAsync(ClaimsIdentity claimsIdentity, IDictionary<string, string> headers);
  }
}
