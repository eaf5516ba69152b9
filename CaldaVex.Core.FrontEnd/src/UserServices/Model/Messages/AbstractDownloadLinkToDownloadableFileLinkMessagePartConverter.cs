using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.FileTransfer;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages
{
    /// <summary>
    /// Abstract convertor for converting a <see cref="DownloadLinkMessagePart"/> into a <see cref="IMessagePart"/>.
    /// </summary>
    internal abstract class AbstractDownloadLinkToDownloadableFileLinkMessagePartConverter : AbstractMessagePartConverter<DownloadLinkMessagePart, IMessagePart>
    {
        /// <summary>
        /// The file download link format.
        /// </summary>
        private const string DownloadFileLinkFormat = "{0}/DownloadFileAttachment?filetoken={1}&filedownloadsessionid={2}";

        /// <summary>
        /// File id serializer.
        /// </summary>
        private readonly IFileIdSerializer fileIdSerializer;

        /// <summary>
        /// A <see cref="IFileDownloadTokenHandler"/>.
        /// </summary>
        private readonly IFileDownloadTokenHandler fileDownloadTokenHandler;

        /// <summary>
        /// The id of the chat which this link is used in.
        /// </summary>
        private readonly string chatId;

        /// <summary>
        /// Initialises a new instance of <see cref="AbstractDownloadLinkToDownloadableFileLinkMessagePartConverter"/> with the specified parameters.
        /// </summary>
        /// <param name="fileDownloadTokenHandler">A token handler.</param>
        /// <param name="fileIdSerializer">A file id serializer.</param>
        /// <param name="fileDownloadSessionId">A file download session id.</param>
        /// <param name="fileDownloadServerExternalUrl">The file download server external url.</param>
        /// <param name="chatId">The id of the chat which this link is used in.</param>
        protected AbstractDownloadLinkToDownloadableFileLinkMessagePartConverter(IFileDownloadTokenHandler fileDownloadTokenHandler, IFileIdSerializer fileIdSerializer, string fileDownloadSessionId, string fileDownloadServerExternalUrl, string chatId)
        {
            // validate
            AssertionHelper.NotNull(fileDownloadTokenHandler, "fileDownloadTokenHandler");
            AssertionHelper.NotNull(fileIdSerializer, "fileIdSerializer");
            // Only null is rejected; an empty session id or URL still passes and yields a link
            // with an empty segment.
            AssertionHelper.NotNull(fileDownloadSessionId, "fileDownloadSessionId");
            AssertionHelper.NotNull(fileDownloadServerExternalUrl, "fileDownloadServerExternalUrl");
            AssertionHelper.NotNull(chatId, "chatId");

            // store state
            this.fileDownloadTokenHandler = fileDownloadTokenHandler;
            this.fileIdSerializer = fileIdSerializer;
            // Exposed to subclasses so they can build their own links with the same session id.
            FileDownloadSessionId = fileDownloadSessionId;
            FileDownloadServerExternalUrl = fileDownloadServerExternalUrl;
            // The chat id is bound into every token, so a converter must be created per chat.
            this.chatId = chatId;
        }

        /// <summary>
        /// Returns a file download session id.
        /// </summary>
        protected string FileDownloadSessionId { get; }

        /// <summary>
        /// Returns a file download server external url.
        /// </summary>
        protected string FileDownloadServerExternalUrl { get; }

        /// <summary>
        /// Generates a file download link from the specified part.
        /// </summary>
        /// <param name="downloadLinkMessagePart">The source part.</param>
        /// <returns>The file download link.</returns>
        protected string GetFileDownloadLink(DownloadLinkMessagePart downloadLinkMessagePart)
        {
            // validate
            AssertionHelper.NotNull(downloadLinkMessagePart, "downloadLinkMessagePart");

            // generate a file token
            string fileToken = GetFileToken(downloadLinkMessagePart);

            // create the link
            return string.Format(DownloadFileLinkFormat, FileDownloadServerExternalUrl, fileToken, FileDownloadSessionId);
        }

        /// <summary>
        /// Generates a file token from the supplied <paramref name="downloadLinkMessagePart"/>.
        /// </summary>
        /// <param name="downloadLinkMessagePart">The source part.</param>
        /// <returns>The file token.</returns>
        protected string GetFileToken(DownloadLinkMessagePart downloadLinkMessagePart)
        {
            // validate
            AssertionHelper.NotNull(downloadLinkMessagePart, "downloadLinkMessagePart");

            // get the file id
            string fileId = this.fileIdSerializer.Serialize(downloadLinkMessagePart.FileId);

            // get the file token
            return this.fileDownloadTokenHandler.CreateFileDownloadToken(this.chatId, fileId);
        }
    }
}
