namespace CaldaVex.Core.Collaboration.Connectors
{
	/// <summary>
	/// Represents the reason for why call negotation failed.
	/// </summary>
	public enum CallNegotiationFailureReason
	{
		/// <summary>
		/// The call negotiation failed unexpectedly.
		/// </summary>
		Unknown,
		/// <summary>
		/// The remote party does not support the call or was unavailable.
		/// </summary>
		RemoteUnavailable,
		/// <summary>
		/// The remote party declined the call.
		/// </summary>
		DeclinedRemotely,
		/// <summary>
		/// The media negotiation failed.
		/// </summary>
		MediaNegotiationFailed,
	}
}
