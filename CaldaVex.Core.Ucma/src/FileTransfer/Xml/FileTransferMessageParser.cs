using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.FileTransfer.Xml
{
    /// <summary>
    /// Provides file transfer message parsing functionality.
    /// </summary>
    public sealed class FileTransferMessageParser : IFileTransferMessageParser
    {
        private const string FileTransferNamespace = "http://schemas.microsoft.com/rtc/2009/05/filetransfer";

        private readonly IQuotedPrintableHelper quotedPrintableHelper;

        /// <summary>
        /// Initialises a new instance of the <see cref="FileTransferMessageParser"/> class
        /// with the provided <see cref="IQuotedPrintableHelper"/>.
        /// </summary>
        /// <param name="quotedPrintableHelper">
        /// The given Quoted-Printable helper that will be used to decode transfer XML bodies.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="quotedPrintableHelper"/> is <c>null</c>.
        /// </exception>
        public FileTransferMessageParser(IQuotedPrintableHelper quotedPrintableHelper)
        {
            AssertionHelper.NotNull(quotedPrintableHelper, nameof(quotedPrintableHelper));

            this.quotedPrintableHelper = quotedPrintableHelper;
        }

        /// <summary>
        /// Deserializes a file transfer message body.
        /// </summary>
        /// <param name="bytes">
        /// The file transfer message body as an XML byte array.
        /// </param>
        /// <returns>
        /// The deserialized <see cref="AbstractMessage"/> instance containing the file transfer message.
        /// </returns>
        /// <exception cref="SerializationException">
        /// An error occured when attempting to deserialize the file transfer message.
        /// </exception>
        public AbstractMessage DeserializeMessage(byte[] bytes)
        {
            AssertionHelper.NotNull(bytes, nameof(bytes));

            // DTDs are prohibited and no resolver is set, so an incoming body cannot pull in
            // external entities.
            using (var stream = new MemoryStream(bytes))
            using (var reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
            {
                // XmlException from malformed input is wrapped in a SerializationException.
                XDocument document;
                try
                {
                    document = XDocument.Load(reader);
                }
                catch (XmlException ex)
                {
                    throw new SerializationException(
                        "Unable to deserialize file transfer message as the XML was malformed.", ex);
                }

                // Request, response and notify are checked in that order, and the first match
                // anywhere in the document wins, even when it is nested.
                XElement requestXml = document.Descendants(XName.Get("request", FileTransferNamespace))
                                              .FirstOrDefault();
                if (requestXml != null)
                {
                    return DeserializeRequestMessage(requestXml);
                }

                XElement responseXml = document.Descendants(XName.Get("response", FileTransferNamespace)).FirstOrDefault();
                if (responseXml != null)
                {
                    return DeserializeResponseMessage(responseXml);
                }

                XElement notifyXml = document.Descendants(XName.Get("notify", FileTransferNamespace)).FirstOrDefault();
                if (notifyXml != null)
                {
                    // Notifications are recognised but their content is not parsed; an empty
                    // NotifyMessage is returned.
                    return new NotifyMessage();
                }
            }

            // Reached only when none of the three root kinds is found. The raw body is decoded as
            // UTF-8 into the message.
            throw new SerializationException(
                $"Unable to deserialize file transfer message '{Encoding.UTF8.GetString(bytes)}'" +
                " as the format was not recognised.");
        }

        /// <summary>
        /// Parses the MIME body of an incoming message in which the content disposition is 'render'.
        /// <para/>
        /// <remarks>
        /// From MSDN - Clients can use the disposition and type parameters
        /// to determine which MIME body parts contain message body text.
        /// An MSRTCIM client must be able to extract the file transfer information
        /// from the MIME body in which the value of the disposition attribute is "render"
        /// and the value of the type attribute contains "application/ms-filetransfer+xml".
        /// </remarks>
        /// </summary>
        /// <param name="transferXmlBody">
        /// The body of MIME part containing the file transfer information.
        /// </param>
        /// <param name="contentTransferEncoding">
        /// The content encoding method.
        /// </param>
        /// <returns>
        /// The <see cref="IncomingFileTransferInfo"/> instance containing
        /// the file name, file ID and file size for the incoming file transfer request.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <para><paramref name="transferXmlBody"/> is <c>null</c>.</para>
        /// <para>- OR -</para>
        /// <para><paramref name="contentTransferEncoding"/> is <c>null</c>.</para>
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="contentTransferEncoding"/> is <see cref="string.Empty"/>.
        /// </exception>
        /// <exception cref="SerializationException">
        /// An error occured when attempting to deserialize the transfer XML body to a file publish request.
        /// </exception>
        public IncomingFileTransferInfo ParseTransferXml(byte[] transferXmlBody, string contentTransferEncoding)
        {
            AssertionHelper.NotNull(transferXmlBody, nameof(transferXmlBody));
            AssertionHelper.NotNullOrEmpty(contentTransferEncoding, nameof(contentTransferEncoding));

            // The body must be decoded before parsing, because quoted-printable bytes are not
            // valid XML as they stand.
            byte[] decodedXmlBody = DecodeTransferXmlBody(transferXmlBody, contentTransferEncoding);

            // A well-formed response, notify or other request kind also ends up here as null and
            // is rejected.
            var message = DeserializeMessage(decodedXmlBody) as PublishFileRequestMessage;
            if (message == null)
            {
                throw new SerializationException("Failed to deserialize incoming file transfer request" +
                                                       " as the transfer XML was invalid.");
            }

            FileInfo fileInfo = message.FileInfo;
            // The protocol request ID is kept as a string elsewhere, but incoming publish requests
            // must carry an integer ID; "abc" or an out-of-range number fails.
            if (!int.TryParse(message.RequestId, out int requestId))
            {
                throw new SerializationException(
                    $"Failed to parse the file transfer request for {fileInfo} as the request ID {message.RequestId} is invalid.");
            }

            return new IncomingFileTransferInfo(fileInfo, requestId);
        }

        /// <summary>
        /// Deserializes a response message from the given response message XML.
        /// </summary>
        /// <param name="responseMessageXml">
        /// The XML of the response message.
        /// </param>
        /// <returns>
        /// The deserialized <see cref="ResponseMessage"/> instance.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="responseMessageXml"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="SerializationException">
        /// An error occured when attempting to deserialize the stream into the XML message contract.
        /// </exception>
        private static ResponseMessage DeserializeResponseMessage(XElement responseMessageXml)
        {
            AssertionHelper.NotNull(responseMessageXml, nameof(responseMessageXml));

            // The code and reason attributes are unqualified, so they are looked up without the
            // namespace; a missing attribute gives null.
            string responseCode = responseMessageXml.Attribute(XName.Get("code"))?.Value;
            string reason = responseMessageXml.Attribute(XName.Get("reason"))?.Value;

            FileTransferStatus status;
            // A missing or unrecognised code, including null, maps to Failure.
            switch (responseCode)
            {
                case "pending":
                    status = FileTransferStatus.Pending;
                    break;
                case "success":
                    status = FileTransferStatus.Success;
                    break;
                default:
                    status = FileTransferStatus.Failure;
                    break;
            }

            return new ResponseMessage(status, reason);
        }

        /// <summary>
        /// Deserializes a response message from the given request message XML.
        /// </summary>
        /// <param name="requestMessageXml">
        /// The XML of the response message.
        /// </param>
        /// <returns>
        /// The deserialized <see cref="ResponseMessage"/> instance.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="requestMessageXml"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="SerializationException">
        /// An error occured when attempting to deserialize the request message.
        /// </exception>
        private static RequestMessage DeserializeRequestMessage(XElement requestMessageXml)
        {
            AssertionHelper.NotNull(requestMessageXml, nameof(requestMessageXml));

            // An empty requestId attribute passes this check but is then rejected by the
            // RequestMessage constructor with an ArgumentException.
            string requestId = requestMessageXml.Attribute(XName.Get("requestId"))?.Value;
            if (requestId == null)
            {
                throw new SerializationException(
                    "Unable to deserialize request message XML as the message does not contain a request ID.");
            }

            // Only direct children are matched, in the order publish, download, revoke;
            // cancelTransfer requests are not recognised and fall through to the exception.
            XElement publishFileXml = requestMessageXml.Element(XName.Get("publishFile", FileTransferNamespace));
            if (publishFileXml != null)
            {
                FileInfo publishFileFileInfo = ParseFileInfo(publishFileXml);
                return new PublishFileRequestMessage(requestId, publishFileFileInfo);
            }

            XElement downloadFileXml = requestMessageXml.Element(XName.Get("downloadFile", FileTransferNamespace));
            if (downloadFileXml != null)
            {
                FileInfo downloadFileFileInfo = ParseFileInfo(downloadFileXml);
                return new DownloadFileRequestMessage(requestId, downloadFileFileInfo);
            }

            XElement revokeFileXml = requestMessageXml.Element(XName.Get("revokeFile", FileTransferNamespace));
            if (revokeFileXml != null)
            {
                FileInfo downloadFileFileInfo = ParseFileInfo(revokeFileXml);
                return new RevokeFileRequestMessage(requestId, downloadFileFileInfo);
            }

            throw new SerializationException(
                "Unable to deserialize request message XML as the message format was not recognised.");
        }

        /// <summary>
        /// Parses the file information from the XML found within the parent element.
        /// </summary>
        /// <param name="parentElementXml">
        /// The parent XML element containing the file information XML.
        /// </param>
        /// <returns>
        /// The <see cref="FileInfo"/> instance.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="parentElementXml"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="SerializationException">
        /// An error occured when attempting to deserialize the file information.
        /// </exception>
        private static FileInfo ParseFileInfo(XElement parentElementXml)
        {
            AssertionHelper.NotNull(parentElementXml, nameof(parentElementXml));

            XElement fileInfoXml = parentElementXml.Element(XName.Get("fileInfo", FileTransferNamespace));
            if (fileInfoXml == null)
            {
                throw new SerializationException(
                    $"Unable to deserialize file info on parent element '{parentElementXml}' as the file info XML element was missing.");
            }

            string fileId = fileInfoXml.Element(XName.Get("id", FileTransferNamespace))?.Value;
            string fileName = fileInfoXml.Element(XName.Get("name", FileTransferNamespace))?.Value;
            // Size is optional, which suits download and revoke requests, where the serializer
            // never writes it.
            string fileSize = fileInfoXml.Element(XName.Get("size", FileTransferNamespace))?.Value;

            if (string.IsNullOrEmpty(fileId) || string.IsNullOrEmpty(fileName))
            {
                throw new SerializationException(
                    $"Unable to deserialize file info XML '{fileInfoXml}'" +
                    " as the file name or file ID were missing.");
            }

            try
            {
                // A missing size yields 0. A present size must parse as a positive long; "0" and
                // "-5" are rejected.
                long parsedFileSize = fileSize == null ? default : long.Parse(fileSize);
                // This SerializationException is not caught below, because only FormatException is
                // handled.
                if (fileSize != null && parsedFileSize <= 0)
                {
                    throw new SerializationException(
                        $"Unable to deserialize file info XML '{fileInfoXml}'" +
                        " as the file size was invalid.");
                }

                return new FileInfo(fileId, fileName, parsedFileSize);
            }
            catch (FormatException ex)
            {
                // An OverflowException from a size beyond long.MaxValue is not caught here and
                // escapes unwrapped.
                throw new SerializationException(
                    $"Unable to deserialize file info XML '{fileInfoXml}'" +
                    $" as the file size '{fileSize}' could not be parsed.", ex);
            }
        }

        /// <summary>
        /// Decodes the transfer XML body using the given content transfer encoding.
        /// </summary>
        /// <param name="transferXmlBody">
        /// The file transfer XML body.
        /// </param>
        /// <param name="contentTransferEncoding">
        /// The content encoding method.
        /// </param>
        /// <returns>
        /// The decoded file transfer XML body.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <para><paramref name="transferXmlBody"/> is <c>null</c>.</para>
        /// <para>- OR -</para>
        /// <para><paramref name="contentTransferEncoding"/> is <c>null</c>.</para>
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="contentTransferEncoding"/> is <see cref="string.Empty"/>.
        /// </exception>
        /// <exception cref="SerializationException">
        /// An error occured when attempting to decode the file transfer XML body.
        /// </exception>
        private byte[] DecodeTransferXmlBody(byte[] transferXmlBody, string contentTransferEncoding)
        {
            AssertionHelper.NotNull(transferXmlBody, nameof(transferXmlBody));
            AssertionHelper.NotNullOrEmpty(contentTransferEncoding, nameof(contentTransferEncoding));

            try
            {
                // http://en.wikipedia.org/wiki/MIME#Content-Transfer-Encoding
                if (string.Equals("quoted-printable", contentTransferEncoding, StringComparison.OrdinalIgnoreCase))
                {
                    // The helper reports its failures as InvalidOperationException, which the
                    // catch below wraps.
                    return quotedPrintableHelper.Decode(transferXmlBody);
                }
                else if (
                    string.Equals("8bit", contentTransferEncoding, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals("7bit", contentTransferEncoding, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals("binary", contentTransferEncoding, StringComparison.OrdinalIgnoreCase))
                {
                    // 7bit, 8bit and binary need no decoding; the same array instance is returned
                    // without copying.
                    return transferXmlBody;
                }

                throw new SerializationException(
                    $"Failed to decode the transfer XML body as the provided encoding strategy {contentTransferEncoding} is not supported.");
            }
            catch (InvalidOperationException ex)
            {
                throw new SerializationException(
                    "Failed to decode the transfer XML body. See inner exception for details.", ex);
            }
        }
    }
}
