namespace CaldaVex.Core.Collaboration.Connectors
{
	/// <summary>
	/// Represents the reason for why a call ended.
	/// </summary>
	public enum CallEndedReason
	{
		/// <summary>
		/// The call ended unexpectedly.
		/// </summary>
		Unknown,
		/// <summary>
		/// The remote party ended the call.
		/// </summary>
		EndedRemotely,
		/// <summary>
		/// The local party ended the call.
		/// </summary>
		EndedLocally,
	}
}
