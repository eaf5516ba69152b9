namespace CaldaVex.Core.Collaboration.Connectors
{
	/// <summary>
	/// Represents a state of an endpoint.
	/// </summary>
	public enum EndpointState
	{
		/// <summary>
		/// The endpoint is communicating with the server as a normal session.
		/// </summary>
		Active,
		/// <summary>
		/// The endpoint is not communicating with the server but is on standby if
		/// the active endpoint disconnects.
		/// </summary>
		Candidate,
		/// <summary>
		/// The endpoint is not communicating with the server and will never become a
		/// candidate or an active endpoint.
		/// </summary>
		NeverCandidate,
	}
}
