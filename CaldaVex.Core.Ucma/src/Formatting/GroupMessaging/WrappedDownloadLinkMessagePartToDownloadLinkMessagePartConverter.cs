/*
 * Turns an inbound download link into a download link part, using the link URI's string form as a
 * group conversation file ID. The file name and size estimate are passed through unchanged.
 */
namespace CaldaVex.Core.Ucma.Formatting.GroupMessaging
{
    using CaldaVex.Core.Collaboration.Formatting;
    using CaldaVex.Core.Collaboration.Model;
    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

    internal sealed class WrappedDownloadLinkMessagePartToDownloadLinkMessagePartConverter : AbstractWrappedMessagePartConverter<WrappedDownloadLinkMessagePart, DownloadLinkMessagePart>
    {
        protected override void Convert(WrappedDownloadLinkMessagePart messagePart, IMessagePartAccumulator<DownloadLinkMessagePart> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, nameof(messagePart));
            AssertionHelper.NotNull(messagePartAccumulator, nameof(messagePartAccumulator));

            // The URI is stored as an ID and not as a link, so later code reaches the file through
            // GroupConversationFileId.
            messagePartAccumulator.Add(new DownloadLinkMessagePart(new GroupConversationFileId(messagePart.Uri.ToString()), messagePart.FileName, messagePart.FileSizeEstimate));
        }
    }
}
