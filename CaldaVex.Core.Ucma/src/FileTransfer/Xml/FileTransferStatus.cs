namespace CaldaVex.Core.Ucma.FileTransfer.Xml
{
	/// <summary>
	/// Statuses for file transfers.
	/// </summary>
	public enum FileTransferStatus
	{
		/// <summary>
		/// Sucesss
		/// </summary>
		Success,

		/// <summary>
		/// Pending
		/// </summary>
		Pending,

		/// <summary>
		/// Failure
		/// </summary>
		Failure,
	}
}
