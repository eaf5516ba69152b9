namespace CaldaVex.Core.Collaboration.Connectors
{
	/// <summary>
	/// Represents the reason for an authentication failure.
	/// </summary>
	public enum AuthenticationFailureReason
	{
		/// <summary>
		/// The reason for the failure is unknown.
		/// </summary>
		Unknown,
		/// <summary>
		/// Invalid identity and/or invalid password.
		/// </summary>
		InvalidCredentials,
		/// <summary>
		/// A non-specific infrastructure related issue.
		/// </summary>
		Infrastructure,
		/// <summary>
		/// The identity is not enabled.
		/// </summary>
		IdentityNotEnabled,
	}
}
