namespace CaldaVex.Core.Ucma.FileTransfer
{
	/// <summary>
	/// Enumeration representing the <c>FileTransferRepository</c> state machine states.
	/// </summary>
	internal enum FileTransferRepositoryState
	{
		/// <summary>
		/// Indicates the file transfer repository is initial.
		/// </summary>
		Initial,

		/// <summary>
		/// Indicates the file transfer repository has been initialized.
		/// </summary>
		Initialized,

		/// <summary>
		/// Indicates the file transfer repository has been disposed.
		/// </summary>
		Disposed,
	}
}
