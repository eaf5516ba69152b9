/*
 * Renders a DownloadLinkMessagePart for conversation history as an HTML text node. It is one of
 * the per-type converters that write XNode output into an accumulator.
 */
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using System.Xml.Linq;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.ConversationHistory
{
    public sealed class DownloadLinkMessagePartToHtmlTextConverter : AbstractMessagePartConverter<DownloadLinkMessagePart, XNode>
    {
        protected override void Convert(DownloadLinkMessagePart messagePart, IMessagePartAccumulator<XNode> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, nameof(messagePart));
            AssertionHelper.NotNull(messagePartAccumulator, nameof(messagePartAccumulator));

            // Only the file name is written, inside a span, so the result carries no link target;
            // XElement escapes any markup characters in the name when serialized.
            messagePartAccumulator.Add(new XElement("span", messagePart.FileName));
        }
    }

}
