namespace CaldaVex.Core.Ucma.GroupMessaging.FileTransfer
{
	/// <summary>
	/// Enumeration representing the file download stream state machine states.
	/// </summary>
	internal enum FileDownloadStreamState
	{
		/// <summary>
		/// Initial state.
		/// </summary>
		Initial,

		/// <summary>
		/// Initializing state.
		/// </summary>
		Initializing,

		/// <summary>
		/// Initialized state.
		/// </summary>
		Initialized,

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
