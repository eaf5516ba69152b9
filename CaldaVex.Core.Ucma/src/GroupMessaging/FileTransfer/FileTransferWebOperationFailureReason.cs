namespace CaldaVex.Core.Ucma.GroupMessaging.FileTransfer
{
	/// <summary>
	/// Enumeration used to specify a reason a file transfer operation has failed.
	/// </summary>
	public enum FileTransferWebOperationFailureReason
	{
		/// <summary>
		/// The file transfer operation has failed for unknown reasons.
		/// </summary>
		Unknown,
		
		/// <summary>
		/// The file transfer operation failed because of a fault while interacting with the web service protocol.
		/// </summary>
		Protocol,
		
		/// <summary>
		/// The file cannot be downloaded or uploaded because of a communication error.
		/// </summary>
		Communication,

		/// <summary>
		/// The file transfer operation failed because of a file not found error.
		/// </summary>
		NotFound,

		/// <summary>
		/// The file transfer operation failed because the maximum file size has been exceeded.
		/// </summary>
		SizeLimitExceeded,
	}
}
