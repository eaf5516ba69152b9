using CaldaVex.Core.Common.Identity;

namespace CaldaVex.Core.Ucma.Identity
{
	/// <summary>
	/// Contains constants specifying UCMA specific claim types for a <see cref="ClaimsIdentity"/>.
	/// </summary>
	/// <remarks>
	/// Common claims types are defined in <see cref="Common.Identity.ClaimTypes"/> and are shouldn't
	/// be redefined here.
	/// </remarks>
	public static class ClaimTypes
	{
		/// <summary>
		/// Gets the ADFS windows domain claim type.
		/// </summary>
		public const string Domain = "http://schemas.zalvono.com/identity/claims/windowsdomain";
			
		/// <summary>
		/// <para>Gets the claim type for the SIP address to log on with.</para>
		/// <para>This claim is required.</para>
		/// </summary>
		public const string SipAddress = "http://schemas.zalvono.com/identity/claims/sipaddress";
	}
}
