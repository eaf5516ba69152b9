using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.FileTransfer;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages
{
    /// <see cref="IMessagePartConverter{T, R}"/>
    internal sealed class DownloadLinkToDownloadableFileLinkMessagePartConverter : AbstractDownloadLinkToDownloadableFileLinkMessagePartConverter
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fileDownloadTokenHandler">The file download token handler used to obtain file download tokens.</param>
        /// <param name="fileIdSerializer">The file ID serializer used to obtain a serialized version of the file ID (before the file is transferred.</param>
        /// <param name="fileDownloadSessionId">The file download session ID of the current conversation.</param>
        /// <param name="fileDownloadServerExternalUrl">The file download server's external URL.</param>
        /// <param name="chatId">The chat ID.</param>
        public DownloadLinkToDownloadableFileLinkMessagePartConverter(
            IFileDownloadTokenHandler fileDownloadTokenHandler,
            IFileIdSerializer fileIdSerializer,
            string fileDownloadSessionId,
            string fileDownloadServerExternalUrl,
            string chatId) :
            base(
                fileDownloadTokenHandler,
                fileIdSerializer,
                fileDownloadSessionId,
                fileDownloadServerExternalUrl,
                chatId)
        {
        }

        #endregion

        #region Protected methods

        /// <see cref="AbstractDownloadLinkToDownloadableFileLinkMessagePartConverter.Convert"/>
        protected override void Convert(
            DownloadLinkMessagePart                  messagePart,
            IMessagePartAccumulator<IMessagePart>    messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart,            "messagePart");
            AssertionHelper.NotNull(messagePartAccumulator, "messagePartAccumulator");

            // The link is built by the base class from the token handler, serialized file ID,
            // session ID, server URL and chat ID given to the constructor.
            string fileDownloadLink = GetFileDownloadLink(messagePart);

            // File name and size description are copied through unchanged, so only the link
            // differs from the incoming part.
            messagePartAccumulator.Add(new DownloadableFileLinkMessagePart(messagePart.FileName, fileDownloadLink, messagePart.FileSizeDescription));
        }

        #endregion
    }
}
