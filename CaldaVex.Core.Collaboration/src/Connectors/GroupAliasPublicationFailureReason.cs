namespace CaldaVex.Core.Collaboration.Connectors
{
	/// <summary>
	/// Represents the reason for an alias publication failure.
	/// </summary>
	public enum GroupAliasPublicationFailureReason
	{
		/// <summary>
		/// the publicised alias is already in use.
		/// </summary>
		AliasAlreadyInUse,
		/// <summary>
		/// a non-specific infrastructure related issue.
		/// </summary>
		Infrastructure,
		/// <summary>
		/// the publicised alias is too long.
		/// </summary>
		AliasTooLong,
		/// <summary>
		/// a non-specific, unknown issue.
		/// </summary>
		Unknown,
	}
}
