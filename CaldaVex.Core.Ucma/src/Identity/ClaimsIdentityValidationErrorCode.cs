namespace CaldaVex.Core.Ucma.Identity
{
	/// <summary>
	/// Describes an enumeration of error codes related for
	/// <see cref="Common.Identity.ClaimsIdentity"/> validation.
	/// </summary>
	internal enum ClaimsIdentityValidationErrorCode
	{
		/// <summary>
		/// <para>The identity is not authenticated.</para>
		/// </summary>
		NotAuthenticated,

		/// <summary>
		/// <para>The required sip address claim is missing from the identity.</para>
		/// </summary>
		MissingSipAddressClaim,

		/// <summary>
		/// <para>A password is required, but no password was provided in the identity claims.</para>
		/// </summary>
		MissingPasswordClaim,

		/// <summary>
		/// <para>The expected Windows credentials claims are missing from the identity claims.</para>
		/// </summary>
		MissingWindowsAccountClaims,
	}
}
