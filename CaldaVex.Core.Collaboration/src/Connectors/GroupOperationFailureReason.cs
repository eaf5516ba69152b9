namespace CaldaVex.Core.Collaboration.Connectors
{
	/// <summary>
	/// Represents the reason for a group operation failure.
	/// </summary>
	public enum GroupOperationFailureReason
	{
		/// <summary>
		/// Operation is not permitted.
		/// </summary>
		NotAuthorized,
		/// <summary>
		/// Group does not exist or is not loaded.
		/// </summary>
		GroupDoesNotExist,
		/// <summary>
		/// Group disabled by administrator.
		/// </summary>
		GroupDisabled,
		/// <summary>
		/// User does not have access to get/join/leave the group; group may
		/// not exist.
		/// </summary>
		UserUnauthorizedOrGroupDoesNotExist,
		/// <summary>
		/// Server is too busy to process the request.
		/// </summary>
		ServerBusy,
		/// <summary>
		/// The operation failed for some unknown reason.
		/// </summary>
		Unknown,
	}
}
