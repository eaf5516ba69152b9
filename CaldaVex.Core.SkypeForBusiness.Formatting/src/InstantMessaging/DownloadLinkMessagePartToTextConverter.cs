/*
 * Renders a download-link part as plain text: the file name, then its size description in
 * parentheses, handed to the accumulator as two separate additions.
 */
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.InstantMessaging
{
    public sealed class DownloadLinkMessagePartToTextConverter : AbstractMessagePartConverter<DownloadLinkMessagePart, string>
    {
        protected override void Convert(DownloadLinkMessagePart messagePart, IMessagePartAccumulator<string> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, "messagePart");
            AssertionHelper.NotNull(messagePartAccumulator, "messagePartAccumulator");

            // For a part named report.pdf with size description 2 MB, the accumulator receives
            // "report.pdf" then " (2 MB)", which read report.pdf (2 MB) end to end.
            messagePartAccumulator
                .Add(messagePart.FileName)
                .Add(" (" + messagePart.FileSizeDescription + ")");
        }
    }
}
