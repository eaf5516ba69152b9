namespace CaldaVex.Core.Ucma.GroupMessaging
{
	/// <summary>
	/// Enumeration representing the GroupSession state machine states.
	/// </summary>
	internal enum GroupSessionState
	{
		/// <summary>
		/// Idle indicates that the group has been initialized but hasn't been joined.
		/// </summary>
		Idle,

		/// <summary>
		/// Joining indicates that JoinAsync has been called, but hasn't completed.
		/// </summary>
		Joining,

		/// <summary>
		/// Joined indicates that JoinAsync has been called and has completed.
		/// </summary>
		Joined,

		/// <summary>
		/// Leaving indicates that LeaveAsync has been called, but hasn't completed.
		/// </summary>
		Leaving,

		/// <summary>
		/// Left indicates that LeaveAsync has been called, and has completed.
		/// </summary>
		Left,

		/// <summary>
		/// Disposed indicates that the group has been disposed and any
		/// servicing of request (messages, file transfer, etc..) should
		/// be immediately terminated.
		/// </summary>
		Disposed,
	}
}
