/*
 * Holds the claim-type URI strings for licensed features and for limited or unlimited mobile and
 * user capacity. Being const, they are compiled into every assembly that uses them, so a changed
 * value needs those assemblies rebuilt.
 */
namespace CaldaVex.Core.Host.Data.Licensing
{
	public static class LicenseClaimTypes
  {
	  public const string Feature = "http://schemas.zalvono.com/claims/v1/feature";

	  public const string MobileLimitedCapacity = "http://schemas.zalvono.com/claims/v1/mobile/capacity/limited";

	  public const string MobileUnlimitedCapacity = "http://schemas.zalvono.com/claims/v1/mobile/capacity/unlimited";

	  public const string UserLimitedCapacity = "http://schemas.zalvono.com/claims/v1/user/capacity/limited";

	  public const string UserUnlimitedCapacity = "http://schemas.zalvono.com/claims/v1/user/capacity/unlimited";
  }
}
