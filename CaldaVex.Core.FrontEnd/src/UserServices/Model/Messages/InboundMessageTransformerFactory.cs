/*
 * Builds the per-conversation transformers applied to incoming messages. The constructor stores
 * the parts that stay fixed: the two server URLs, the token handler, the file ID serializer and
 * the thumbnail format policy. Each call combines them with a file download session ID and a chat
 * ID. The call creates two download-link converters, one producing inline images and one producing
 * downloadable file links, and places them in a ConditionalMessageContentTransformer.
 * CreateMessageTransformer wraps that content transformer in a ConditionalMessageTransformer.
 */
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.FileTransfer;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages
{
    /// <summary>
    /// A default implementation.
    /// </summary>
    internal sealed class InboundMessageTransformerFactory : IInboundMessageTransformerFactory
    {
        #region Private members
        /// <summary>
        /// Used only by the inline-image converter.
        /// </summary>
        private readonly         string                              fileTransferServerExternalUrl;
        /// <summary>
        /// Used by both converters.
        /// </summary>
        private readonly         string                              fileDownloadServerExternalUrl;
        private readonly         IFileDownloadTokenHandler           fileDownloadTokenHandler;
        private readonly         IFileIdSerializer                   fileIdSerializer;
        /// <summary>
        /// Passed only to the inline-image converter, to decide per image format.
        /// </summary>
        private readonly   ISupportedThumbnailImageFormatPolicy      supportedThumbnailImageFormatPolicy;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fileTransferServerExternalUrl">The file transfer server's external URL.</param>
        /// <param name="fileDownloadServerExternalUrl">The file download server's external URL.</param>
        /// <param name="fileDownloadTokenHandler">The file download token handler used to obtain file download tokens.</param>
        /// <param name="fileIdSerializer">The file ID serializer used to obtain a serialized version of the file ID (before the file is transferred.</param>
        /// <param name="supportedThumbnailImageFormatPolicy">The thumbnail image format policy to use to determine whether the receiving client supports an image format.</param>
        public InboundMessageTransformerFactory(
            string                          fileTransferServerExternalUrl,
            string                          fileDownloadServerExternalUrl,
            IFileDownloadTokenHandler       fileDownloadTokenHandler,
            IFileIdSerializer               fileIdSerializer,
            ISupportedThumbnailImageFormatPolicy   supportedThumbnailImageFormatPolicy)
        {
            // Only null is rejected, so empty URLs are accepted at construction.
            AssertionHelper.NotNull(fileTransferServerExternalUrl,      "fileTransferServerExternalUrl");
            AssertionHelper.NotNull(fileDownloadServerExternalUrl,      "fileDownloadServerExternalUrl");
            AssertionHelper.NotNull(fileDownloadTokenHandler,           "fileDownloadTokenHandler");
            AssertionHelper.NotNull(fileIdSerializer,                   "fileIdSerializer");
            AssertionHelper.NotNull(supportedThumbnailImageFormatPolicy, "supportedThumbnailImageFormatPolicy");

            this.fileTransferServerExternalUrl      = fileTransferServerExternalUrl;
            this.fileDownloadServerExternalUrl      = fileDownloadServerExternalUrl;
            this.fileDownloadTokenHandler           = fileDownloadTokenHandler;
            this.fileIdSerializer                   = fileIdSerializer;
            this.supportedThumbnailImageFormatPolicy       = supportedThumbnailImageFormatPolicy;
        }

        #endregion

        #region IInboundMessageTransformerFactory Members
        /// <see cref="IInboundMessageTransformerFactory.CreateMessageTransformer"/>
        public IMessageTransformer CreateMessageTransformer(string fileDownloadSessionId, string chatId)
        {
            // Checks the same arguments as CreateMessageContentTransformer, which it then calls.
            // Bad input therefore fails before any object is built.
            AssertionHelper.NotNullOrEmpty(fileDownloadSessionId, "fileDownloadSessionId");
            AssertionHelper.NotNullOrEmpty(chatId, "chatId");

            // Each call builds a new pair of converters, so transformers for different chats share
            // no converter instance.
            return new ConditionalMessageTransformer(CreateMessageContentTransformer(fileDownloadSessionId, chatId));
        }

        /// <see cref="IInboundMessageTransformerFactory.CreateMessageContentTransformer"/>
        public IMessageContentTransformer CreateMessageContentTransformer(string fileDownloadSessionId, string chatId)
        {
            AssertionHelper.NotNullOrEmpty(fileDownloadSessionId, "fileDownloadSessionId");
            AssertionHelper.NotNullOrEmpty(chatId, "chatId");

            // This converter receives both server URLs, the chat ID and the thumbnail policy.
            IMessagePartConverter<IMessagePart, IMessagePart> downloadLinkToInlineImageMessagePartConverter = new DownloadLinkToInlineImageMessagePartConverter(
                fileDownloadTokenHandler, 
                fileIdSerializer, 
                fileDownloadSessionId, 
                fileDownloadServerExternalUrl,
                fileTransferServerExternalUrl,
                chatId,
                supportedThumbnailImageFormatPolicy
            );
            // This converter receives the download server URL but not the transfer URL or the
            // thumbnail policy.
            IMessagePartConverter<IMessagePart, IMessagePart> downloadLinkToDownloadableFileLinkMessagePartConverter = new DownloadLinkToDownloadableFileLinkMessagePartConverter(
                fileDownloadTokenHandler,
                fileIdSerializer,
                fileDownloadSessionId, 
                fileDownloadServerExternalUrl,
                chatId
            );

            // The converters are listed with the inline-image converter first and the
            // downloadable-link converter second.
            return new ConditionalMessageContentTransformer(
                new IMessagePartConverter<IMessagePart, IMessagePart>[]
                {
                    downloadLinkToInlineImageMessagePartConverter,
                    downloadLinkToDownloadableFileLinkMessagePartConverter
                }
            );
        }
        #endregion
    }
}
