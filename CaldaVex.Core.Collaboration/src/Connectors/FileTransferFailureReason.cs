namespace CaldaVex.Core.Collaboration.Connectors
{
	/// <summary>
	/// Represents the reason for a failed file transfer.
	/// </summary>
	public enum FileTransferFailureReason
	{
		/// <summary>
		/// Failed due to an unknown reason.
		/// </summary>
		Unknown,
		/// <summary>
		/// Failed due to a communication error.
		/// </summary>
		Communication,
		/// <summary>
		/// Failed due to the file transfer feature being disabled.
		/// </summary>
		Disabled,
		/// <summary>
		/// Failed due to an invalid file.
		/// </summary>
		Invalid,
		/// <summary>
		/// Failed due to a file not being found.
		/// </summary>
		NotFound,
		/// <summary>
		/// Failed due to a file exceeding the permitted size boundary.
		/// </summary>
		SizeLimitExceeded,
	}
}
