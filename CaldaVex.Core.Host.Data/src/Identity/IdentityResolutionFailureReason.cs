/*
 * Three failure reasons; IdentityNotFound is 0 and the default, not Unknown.
 */
namespace CaldaVex.Core.Host.Data.Identity
{
  public enum IdentityResolutionFailureReason
  {
		IdentityNotFound,

		IdentityInvalid,

		Unknown,
  }
}
