using System.Security;
using System.Text;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.FileTransfer.Xml
{
    /// <summary>
    /// Provides file transfer message serialization functionality.
    /// </summary>
    public sealed class FileTransferMessageSerializer : IFileTransferMessageSerializer
    {
        /// <summary>
        /// Every string argument is passed through EscapeXml before formatting, because requestId
        /// and reason land inside double-quoted attributes.
        /// </summary>
        private const string StatusResponseWithReasonXmlTemplate =
            "<response xmlns=\"http://schemas.microsoft.com/rtc/2009/05/filetransfer\" " +
            "requestId=\"{0}\" " +
            "code=\"{1}\" " +
            "reason=\"{2}\"/>";

        private const string StatusResponseXmlTemplate =
            "<response xmlns=\"http://schemas.microsoft.com/rtc/2009/05/filetransfer\" " +
            "requestId=\"{0}\" " +
            "code=\"{1}\"/>";

        /// <summary>
        /// The embedded placeholder receives a bool, which string.Format renders as "True" or
        /// "False" with a capital letter.
        /// </summary>
        private const string CancelFileTransferRequestXmlTemplate =
            "<request xmlns=\"http://schemas.microsoft.com/rtc/2009/05/filetransfer\" " +
            "requestId=\"{0}\"><cancelTransfer><transferId>{1}</transferId>" +
            "<fileInfo embedded=\"{2}\"><id>{3}</id><name>{4}</name></fileInfo>" +
            "</cancelTransfer></request>";

        private const string RevokeFileTranferRequestXmlTemplate =
            "<request xmlns=\"http://schemas.microsoft.com/rtc/2009/05/filetransfer\" " +
            "requestId=\"{0}\"><revokeFile>" +
            "<fileInfo embedded=\"{1}\"><id>{2}</id><name>{3}</name></fileInfo>" +
            "</revokeFile></request>";

        /// <summary>
        /// This template has no size or embedded attribute; only ID and name are sent for a
        /// download.
        /// </summary>
        private const string FileDownloadRequestXmlTemplate =
            "<request xmlns=\"http://schemas.microsoft.com/rtc/2009/05/filetransfer\" " +
            "requestId=\"{0}\"><downloadFile>" +
            "<fileInfo><id>{1}</id><name>{2}</name></fileInfo>" +
            "</downloadFile></request>";

        /// <summary>
        /// The from and to values are inclusive byte offsets; see GetReportFileProgressBody for how
        /// "to" is derived.
        /// </summary>
        private const string ReportFileProgressNotifyXmlTemplate =
            "<notify xmlns=\"http://schemas.microsoft.com/rtc/2009/05/filetransfer\" notifyId=\"{0}\">" +
            "<fileTransferProgress><transferId>{1}</transferId>" +
            "<bytesReceived><from>{2}</from><to>{3}</to></bytesReceived>" +
            "</fileTransferProgress></notify>";

        /// <summary>
        /// Serializes a failure status response message with the given reason back to XML.
        /// </summary>
        /// <param name="requestId">
        /// The unique request identifier of the message being responded to.
        /// </param>
        /// <param name="status">
        /// The failure status.
        /// </param>
        /// <param name="reason">
        /// The reason for the failure.
        /// </param>
        /// <returns>
        /// The failure response message as an XML byte array.
        /// </returns>
        public byte[] GetFailureResponseWithReason(string requestId, FileTransferStatus status, string reason)
        {
            AssertionHelper.NotNullOrEmpty(requestId, nameof(requestId));
            AssertionHelper.NotNullOrEmpty(reason, nameof(reason));

            // Any status other than Success or Pending, including unknown enum values, is sent as
            // "failure".
            string responseCode = ConvertFileTransferStatusToResponseCodeType(status);

            // The response code comes from a fixed set and needs no escaping; the caller-supplied
            // strings are escaped.
            var responseBody = string.Format(
                StatusResponseWithReasonXmlTemplate, EscapeXml(requestId), responseCode, EscapeXml(reason));

            return Encoding.UTF8.GetBytes(responseBody);
        }

        /// <summary>
        /// Serializes an status response message back to XML.
        /// </summary>
        /// <param name="requestId">
        /// The unique request identifier of the message being responded to.
        /// </param>
        /// <param name="status">
        /// The status.
        /// </param>
        /// <returns>
        /// The response message as an XML byte array.
        /// </returns>
        public byte[] GetReportStatusBody(string requestId, FileTransferStatus status)
        {
            AssertionHelper.NotNullOrEmpty(requestId, nameof(requestId));

            string responseCode = ConvertFileTransferStatusToResponseCodeType(status);

            var responseBody = string.Format(StatusResponseXmlTemplate, EscapeXml(requestId), responseCode);

            return Encoding.UTF8.GetBytes(responseBody);
        }

        /// <summary>
        /// Gets an XML representation of a cancel transfer request body with the given properties.
        /// </summary>
        /// <param name="requestId">
        /// The unique request identifier of the message.
        /// </param>
        /// <param name="transferId">
        /// The file transfer ID of the file to be revoked.
        /// </param>
        /// <param name="isEmbedded">
        /// Whether or not the message is embedded in the content of another message (such as an IM).
        /// </param>
        /// <param name="fileId">
        /// The file ID of the file to be revoked.
        /// </param>
        /// <param name="fileName">
        /// The file name of the file to be revoked.
        /// </param>
        /// <returns>
        /// The serialized message byte data according to the protocol specification.
        /// </returns>
        public byte[] GetCancelTransferBody(string requestId, string transferId, bool isEmbedded, string fileId, string fileName)
        {
            AssertionHelper.NotNullOrEmpty(requestId, nameof(requestId));
            AssertionHelper.NotNullOrEmpty(transferId, nameof(transferId));
            AssertionHelper.NotNullOrEmpty(fileId, nameof(fileId));
            AssertionHelper.NotNullOrEmpty(fileName, nameof(fileName));

            // isEmbedded is not escaped because it always formats as True or False.
            var serializedMessage = string.Format(
                CancelFileTransferRequestXmlTemplate,
                EscapeXml(requestId), EscapeXml(transferId), isEmbedded, EscapeXml(fileId), EscapeXml(fileName));
            return Encoding.UTF8.GetBytes(serializedMessage);
        }

        /// <summary>
        /// Gets an XML representation of a revoke file request body with the given properties.
        /// </summary>
        /// <param name="requestId">
        /// The unique request identifier of the message.
        /// </param>
        /// <param name="isEmbedded">
        /// Whether or not the message is embedded in the content of another message (such as an IM).
        /// </param>
        /// <param name="fileId">
        /// The file ID of the file to be revoked.
        /// </param>
        /// <param name="fileName">
        /// The file name of the file to be revoked.
        /// </param>
        /// <returns>
        /// The serialized message byte data according to the protocol specification.
        /// </returns>
        public byte[] GetRevokeBody(string requestId, bool isEmbedded, string fileId, string fileName)
        {
            AssertionHelper.NotNullOrEmpty(requestId, nameof(requestId));
            AssertionHelper.NotNullOrEmpty(fileId, nameof(fileId));
            AssertionHelper.NotNullOrEmpty(fileName, nameof(fileName));

            // Same escaping rule as the cancel body: every caller string is escaped, and the bool
            // is written as-is.
            var serializedMessage = string.Format(
                RevokeFileTranferRequestXmlTemplate,
                EscapeXml(requestId), isEmbedded, EscapeXml(fileId), EscapeXml(fileName));
            return Encoding.UTF8.GetBytes(serializedMessage);
        }

        /// <summary>
        /// Gets an XML representation of a file download request with the given properties.
        /// </summary>
        /// <param name="requestId">
        /// The unique request identifier of the message.
        /// </param>
        /// <param name="fileTransferId">
        /// The file transfer ID of the file to be revoked.
        /// </param>
        /// <param name="fileName">
        /// The file name of the file to be downloaded.
        /// </param>
        /// <returns>
        /// The serialized message byte data according to the protocol specification.
        /// </returns>
        public byte[] GetFileDownloadBody(string requestId, string fileTransferId, string fileName)
        {
            AssertionHelper.NotNullOrEmpty(requestId, nameof(requestId));
            AssertionHelper.NotNullOrEmpty(fileTransferId, nameof(fileTransferId));
            AssertionHelper.NotNullOrEmpty(fileName, nameof(fileName));

            var serializedMessage = string.Format(
                FileDownloadRequestXmlTemplate, EscapeXml(requestId), EscapeXml(fileTransferId), EscapeXml(fileName));
            return Encoding.UTF8.GetBytes(serializedMessage);
        }

        /// <summary>
        /// Gets an XML representation of a file transfer progress notification with the given values.
        /// </summary>
        /// <param name="notifyId">
        /// The unique notification identifier.
        /// </param>
        /// <param name="fileTransferId">
        /// The file transfer ID, unique to a file transfer.
        /// </param>
        /// <param name="fromBytesReceived">
        /// The starting bytes received value.
        /// </param>
        /// <param name="toBytesReceived">
        /// The ending bytes received value.
        /// </param>
        /// <returns>
        /// The serialized message byte data according to the protocol specification.
        /// </returns>
        public byte[] GetReportFileProgressBody(
            string notifyId, string fileTransferId, long fromBytesReceived, long toBytesReceived)
        {
            AssertionHelper.NotNullOrEmpty(notifyId, nameof(notifyId));
            AssertionHelper.NotNullOrEmpty(fileTransferId, nameof(fileTransferId));

            // A byte count is turned into an inclusive last offset: 1024 bytes received gives
            // to=1023. A count of 0 stays 0, and negative values pass through unchanged.
            var serializedMessage = string.Format(
                ReportFileProgressNotifyXmlTemplate,
                EscapeXml(notifyId), EscapeXml(fileTransferId), fromBytesReceived, toBytesReceived > 0 ? toBytesReceived - 1 : toBytesReceived);
            return Encoding.UTF8.GetBytes(serializedMessage);
        }

        /// <summary>
        /// Converts a given file transfer status to a response code type according to the protocol specification.
        /// </summary>
        /// <param name="status">
        /// The file transfer status.
        /// </param>
        /// <returns>
        /// The corresponding file transfer response code type.
        /// </returns>
        private static string EscapeXml(string value)
        {
            // SecurityElement.Escape replaces &, <, >, " and ' with entities, so values are safe
            // in both element text and attributes.
            return SecurityElement.Escape(value);
        }

        /// <summary>
        /// Kept in step with DeserializeResponseMessage, which maps these same strings back,
        /// treating anything unknown as Failure.
        /// </summary>
        private static string ConvertFileTransferStatusToResponseCodeType(FileTransferStatus status)
        {
            switch (status)
            {
                case FileTransferStatus.Success:
                    return "success";
                case FileTransferStatus.Pending:
                    return "pending";
                default:
                    return "failure";
            }
        }
    }
}
