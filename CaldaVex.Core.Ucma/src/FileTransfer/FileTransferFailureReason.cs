namespace CaldaVex.Core.Ucma.FileTransfer
{
	/// <summary>
	/// Enumeration used to specify a reason a file transfer operation has failed.
	/// </summary>
	public enum FileTransferFailureReason
	{
		/// <summary>
		/// The file transfer operation has not started.
		/// </summary>
		None,

		/// <summary>
		/// File transfer notify never occurred.
		/// </summary>
		InvalidNotifyReceived ,

		/// <summary>
		/// File transfer request invalid.
		/// </summary>
		InvalidRequestReceived,

		/// <summary>
		/// File transfer request invalid because filename length exceeds the max file name length.
		/// </summary>
		InvalidRequestFileName,

		/// <summary>
		/// File transfer request invalid because the RequestId is invalid.
		/// </summary>
		InvalidRequestId,

		/// <summary>
		/// File transfer response from receiver invalid.
		/// </summary>
		InvalidResponseForReceiver,

		/// <summary>
		/// File transfer response from sender invalid.
		/// </summary>
		InvalidResponseForSender,

		/// <summary>
		/// File transfer notify received but the state is wrong.
		/// </summary>
		NotifyReceivedWrongState,

		/// <summary>
		/// File transfer request received but the state is wrong.
		/// </summary>
		RequestReceivedWrongState,

		/// <summary>
		/// A transfer request was received with an ID but the request incorrectly
		/// specified that the file transfer is not external.
		/// </summary>
		RequestReceivedInvalidType,

		/// <summary>
		/// File transfer response for sender received but the state is wrong.
		/// </summary>
		ResponseForSenderWrongState,

		/// <summary>
		/// File transfer response for receiver received but the state is wrong.
		/// </summary>
		ResponseForReceiverWrongState,

		/// <summary>
		/// File transfers are not allowed and have been blocked by the federation.
		/// </summary>
		ExternalFileTransfersNotAllowed,

		/// <summary>
		/// A file could not be downloaded because the file transfer was terminated locally.
		/// </summary>
		TerminatedLocally,

		/// <summary>
		/// A file could not be downloaded because the file transfer was terminated remotely.
		/// </summary>
		TerminatedRemotely
	}
}
