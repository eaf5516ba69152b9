/*
 * Renders a download link as plain RTF text that holds only the file name; the file size and file
 * ID are not carried into the output.
 */
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.Rtf
{
    public sealed class DownloadLinkMessagePartToRtfTextMessagePartConverter : AbstractMessagePartConverter<DownloadLinkMessagePart, IRtfMessagePart>
    {
        protected override void Convert(DownloadLinkMessagePart messagePart, IMessagePartAccumulator<IRtfMessagePart> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, nameof(messagePart));
            AssertionHelper.NotNull(messagePartAccumulator, nameof(messagePartAccumulator));

            // One text part per link, so a link to report.pdf shows as the bare text report.pdf
            // with no hyperlink.
            messagePartAccumulator.Add(new RtfTextMessagePart(messagePart.FileName));
        }
    }
}
