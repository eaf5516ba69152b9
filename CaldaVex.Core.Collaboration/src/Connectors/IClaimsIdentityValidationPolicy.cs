using System.Security.Claims;

namespace CaldaVex.Core.Collaboration.Connectors
{
	/// <summary>
	/// Defines the behaviour applied to validation of claims identities.
	/// </summary>
	public interface IClaimsIdentityValidationPolicy
	{
		/// <summary>
		/// Determines whether or not the specified <paramref name="claimsIdentity"/> is valid.
		/// </summary>
		/// <param name="claimsIdentity">the claims identity to assert on</param>
		/// <returns><c>true</c> if the claims identity is valid; otherwise <c>false</c></returns>
		bool IsIdentityValid(ClaimsIdentity claimsIdentity);
		/// <summary>
		/// Asserts that the specified <paramref name="claimsIdentity"/> is valid.
		/// </summary>
		/// <param name="claimsIdentity">the claims identity to assert on</param>
		/// <exception cref="ClaimsIdentityValidationException">thrown if the <paramref name="claimsIdentity"/> is not valid</exception>
		void AssertIdentityValid(ClaimsIdentity claimsIdentity);
	}
}
