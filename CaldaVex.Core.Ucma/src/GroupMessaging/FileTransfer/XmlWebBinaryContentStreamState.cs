namespace CaldaVex.Core.Ucma.GroupMessaging.FileTransfer
{
	/// <summary>
	/// Enumeration representing the <c>XmlWebBinaryContentStream</c> state machine states.
	/// </summary>
	public enum XmlWebBinaryContentStreamState
	{
		/// <summary>
		/// Initial state.
		/// </summary>
		Initial,

		/// <summary>
		/// Initializing state;
		/// </summary>
		Initializing,

		/// <summary>
		/// Reading state.
		/// </summary>
		Reading,

		/// <summary>
		/// Complete state.
		/// </summary>
		Complete,

		/// <summary>
		/// Disposed state.
		/// </summary>
		Disposed,
	}
}
