namespace CaldaVex.Core.Collaboration.Connectors
{
	/// <summary>
	/// Represents the reason for a failure to retrieve a chat history.
	/// </summary>
	public enum GetChatHistoryFailureReason
	{
		/// <summary>
		/// Indicates that there was some communication failure between the underlying endpoint.
		/// </summary>
		EndpointCommunicationError,
		/// <summary>
		/// Indicates that there was failure to handle the request.
		/// </summary>
		RequestProcessingError,
		/// <summary>
		/// Indicates that there was failure due to the request being malformed.
		/// </summary>
		IllegalArgumentError,
		/// <summary>
		/// Indicates that there was failure to handle the request because the server was busy.
		/// </summary>
		ServerBusy,
		/// <summary>
		/// Indicates that there was failure to handle the request due to some unknown reason.
		/// </summary>
		Unknown,
	}
}
