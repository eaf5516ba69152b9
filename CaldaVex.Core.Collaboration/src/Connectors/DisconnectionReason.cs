namespace CaldaVex.Core.Collaboration.Connectors
{
	/// <summary>
	/// Represents the reason for a disconnection.
	/// </summary>
	public enum DisconnectionReason
	{
		/// <summary>
		/// The reason for the disconnection could not be determined.
		/// </summary>
		Unknown,
		/// <summary>
		/// The number of concurrent login sessions would be violated by the login.
		/// </summary>
		TooManyEndpoints,
		/// <summary>
		/// Indicates that the underlying network connection was lost.
		/// </summary>
		LostConnection,
		/// <summary>
		/// Indicates that the corresponding account has been disabled.
		/// </summary>
		AccountDisabled,
		/// <summary>
		/// Indicates that the account is not available for the connector instance.
		/// </summary>
		AccountUnavailable,
	}
}
