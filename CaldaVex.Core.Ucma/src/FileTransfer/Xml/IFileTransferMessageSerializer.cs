namespace CaldaVex.Core.Ucma.FileTransfer.Xml
{
	/// <summary>
	/// Interface wrapper for MessageSerializer.
	/// </summary>
	public interface IFileTransferMessageSerializer
	{
		/// <summary>
		/// Serializes a failure response with reason.
		/// </summary>
		/// <param name="requestId">The request id.</param>
		/// <param name="status">The status to add to the xml body.</param>
		/// <param name="reason">The reason to add to the xml body.</param>
		/// <returns>The serialized failure response; Empty array if fails.</returns>
		byte[] GetFailureResponseWithReason(string requestId, FileTransferStatus status,
			string reason);

		/// <summary>
		/// Gets the body of report success/failure response.
		/// </summary>
		/// <param name="requestId">The request id of the response.</param>
		/// <param name="status">The status of the request.</param>
		/// <returns>The serialized body.</returns>
		byte[] GetReportStatusBody(string requestId, FileTransferStatus status);

		/// <summary>
		/// Gets the body of cancel.
		/// </summary>
		/// <param name="requestId">The request id of the response.</param>
		/// <param name="transferId">The file transfer id.</param>
		/// <param name="isEmbedded">A boolean value indicating whether the file is embedded or not.</param>
		/// <param name="fileId">The FileId field.</param>
		/// <param name="fileName">The FileName field.</param>
		/// <returns>The serialized body.</returns>
		byte[] GetCancelTransferBody(string requestId, string transferId, bool isEmbedded, string fileId, string fileName);

		/// <summary>
		/// Gets the body of a revoke.
		/// </summary>
		/// <param name="requestId">The request id.</param>
		/// <param name="isEmbedded">Whether transfer is Embedded.</param>
		/// <param name="fileId">The file id.</param>
		/// <param name="fileName">The file name.</param>
		/// <returns>The serialized body.</returns>
		byte[] GetRevokeBody(string requestId, bool isEmbedded, string fileId, string fileName);

		/// <summary>
		/// Gets the body of the file download ready request.
		/// </summary>
		/// <param name="requestId">The request id.</param>
		/// <param name="fileTransferId">The file transfer id.</param>
		/// <param name="fileName">The file name.</param>
		/// <returns>Returns the serialized message body; otherwise empty array.</returns>
		byte[] GetFileDownloadBody(string requestId, string fileTransferId, string fileName);

		/// <summary>
		/// Gets the body of a report file progress request.
		/// </summary>
		/// <param name="notifyId">The notify id.</param>
		/// <param name="fileTransferId">The file transfer id.</param>
		/// <param name="fromBytesReceived">The number of bytes received before the progress request.</param>
		/// <param name="toBytesReceived">The number of bytes received at the report progress.</param>
		/// <returns>The serialized body.</returns>
		byte[] GetReportFileProgressBody(string notifyId, string fileTransferId, long fromBytesReceived, long toBytesReceived);
	}
}
