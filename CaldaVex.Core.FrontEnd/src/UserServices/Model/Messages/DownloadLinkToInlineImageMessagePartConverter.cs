using System;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.FileTransfer;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages
{
    /// <summary>
    /// Converter for converting a <see cref="DownloadLinkMessagePart"/> with image file source into an <see cref="InlineImageMessagePart"/>.
    /// </summary>
    internal sealed class DownloadLinkToInlineImageMessagePartConverter : AbstractDownloadLinkToDownloadableFileLinkMessagePartConverter
    {
        /// <summary>
        /// The thumbnail download link format.
        /// </summary>
        private const string ThumbnailDownloadLinkFormat = "{0}/DownloadThumbnail?filetoken={1}&filedownloadsessionid={2}";

        /// <summary>
        /// A <see cref="ISupportedThumbnailImageFormatPolicy"/>.
        /// </summary>
        private readonly ISupportedThumbnailImageFormatPolicy supportedThumbnailImageFormatPolicy;
        
        /// <summary>
        /// The file transfer server's external URL.
        /// </summary>
        private readonly string fileTransferServerExternalUrl;

        /// <summary>
        /// Initialises a new instance of <see cref="DownloadLinkToInlineImageMessagePartConverter"/> with the specified values.
        /// </summary>
        /// <param name="fileDownloadTokenHandler">A token handler.</param>
        /// <param name="fileIdSerializer">A file id serializer.</param>
        /// <param name="fileDownloadSessionId">A file download session id.</param>
        /// <param name="fileDownloadServerExternalUrl">The file download server external url.</param>
        /// <param name="fileTransferServerExternalUrl">The file transfer server external URL.</param>
        /// <param name="chatId">The id of the chat which this link is used in.</param>
        /// <param name="supportedThumbnailImageFormatPolicy"> A <see cref="ISupportedThumbnailImageFormatPolicy"/>.</param>
        public DownloadLinkToInlineImageMessagePartConverter(IFileDownloadTokenHandler fileDownloadTokenHandler, IFileIdSerializer fileIdSerializer, string fileDownloadSessionId, string fileDownloadServerExternalUrl, string fileTransferServerExternalUrl, string chatId, ISupportedThumbnailImageFormatPolicy supportedThumbnailImageFormatPolicy)
            : base(fileDownloadTokenHandler, fileIdSerializer, fileDownloadSessionId, fileDownloadServerExternalUrl, chatId)
        {
            // validate
            AssertionHelper.NotNull(fileTransferServerExternalUrl, "fileTransferServerExternalUrl");
            // The thumbnail link uses its own server URL, separate from the download server URL
            // used for the full file link.
            AssertionHelper.NotNull(supportedThumbnailImageFormatPolicy, "supportedThumbnailImageFormatPolicy");

            this.fileTransferServerExternalUrl = fileTransferServerExternalUrl;
            this.supportedThumbnailImageFormatPolicy = supportedThumbnailImageFormatPolicy;
        }

        /// <summary>
        /// See <see cref="IMessagePartConverter{TSourceMessagePart,TTargetMessagePart}.CanConvert"/> for more information.
        /// </summary>
        public override bool CanConvert(IMessagePart messagePart)
        {
            // validate
            AssertionHelper.NotNull(messagePart, "messagePart");

            // check
            return base.CanConvert(messagePart) && IsImageDownloadLink((DownloadLinkMessagePart)messagePart);
        }

        /// <summary>
        /// Converts the specified part.
        /// </summary>
        /// <param name="messagePart">The source part.</param>
        /// <param name="messagePartAccumulator">The accumulator which receives result of conversions.</param>
        protected override void Convert(DownloadLinkMessagePart messagePart, IMessagePartAccumulator<IMessagePart> messagePartAccumulator)
        {
            // validate
            AssertionHelper.NotNull(messagePart, "messagePart");
            AssertionHelper.NotNull(messagePartAccumulator, "messagePartAccumulator");

            // generate download links
            string fileDownloadLink = GetFileDownloadLink(messagePart);
            // A second token is created for the thumbnail, so each converted part asks the token
            // handler twice.
            string thumbnailDownloadLink = GetThumbnailDownloadLink(messagePart);

            // add an inline image message part
            messagePartAccumulator.Add(new InlineImageMessagePart(messagePart.FileName, fileDownloadLink, messagePart.FileSizeDescription, thumbnailDownloadLink));
        }

        /// <summary>
        /// Returns a value indiciating whether the specified <paramref name="downloadLinkMessagePart"/> links to an image file.
        /// </summary>
        /// <param name="downloadLinkMessagePart">The source part.</param>
        /// <returns>True if the <paramref name="downloadLinkMessagePart"/> links to an image file, false otherwise.</returns>
        private bool IsImageDownloadLink(DownloadLinkMessagePart downloadLinkMessagePart)
        {
            // validate
            AssertionHelper.NotNull(downloadLinkMessagePart, "downloadLinkMessagePart");

            // Only the file name decides whether a part becomes an inline image; other download
            // links are left to other converters.
            return this.supportedThumbnailImageFormatPolicy.IsImageThumbnailSupported(downloadLinkMessagePart.FileName);
        }

        /// <summary>
        /// Generates a thumbnail download link from the specified part.
        /// </summary>
        /// <param name="downloadLinkMessagePart">The source part.</param>
        /// <returns>The thumbnail download link.</returns>
        private string GetThumbnailDownloadLink(DownloadLinkMessagePart downloadLinkMessagePart)
        {
            // validate
            AssertionHelper.NotNull(downloadLinkMessagePart, "downloadLinkMessagePart");

            // generate a file token
            string fileToken = GetFileToken(downloadLinkMessagePart);

            // create the link
            return string.Format(ThumbnailDownloadLinkFormat, this.fileTransferServerExternalUrl, fileToken, this.FileDownloadSessionId);
        }
    }
}
