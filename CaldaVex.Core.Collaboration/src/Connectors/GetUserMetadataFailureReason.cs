namespace CaldaVex.Core.Collaboration.Connectors
{
	/// <summary>
	/// Represents the reason for a get user metadata failure.
	/// </summary>
	public enum GetUserMetadataFailureReason
	{
		/// <summary>
		/// Indicates that a request timed out.
		/// </summary>
		TimedOut,
		/// <summary>
		/// Indicates that a user metadata subscription could not be set up.
		/// </summary>
		SubscriptionFailed,
		/// <summary>
		/// Indicates that the user ID was incorrect or associated with a user group.
		/// </summary>
		InvalidUserId,
		/// <summary>
		/// Indicates that the user does not exist.
		/// </summary>
		UserNonExistent,
		/// <summary>
		/// Indicates that the failure was due to some unknown reason.
		/// </summary>
		Unknown,
	}
}
