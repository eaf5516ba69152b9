/*
 * Renders an UploadedFileMessagePart as an HTML text node.
 */
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using System.Xml.Linq;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.Html
{
    public sealed class UploadedFileMessagePartToHtmlTextMessagePartConverter : AbstractMessagePartConverter<UploadedFileMessagePart, XNode>
    {
        protected override void Convert(UploadedFileMessagePart messagePart, IMessagePartAccumulator<XNode> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, nameof(messagePart));
            AssertionHelper.NotNull(messagePartAccumulator, nameof(messagePartAccumulator));

            // Only the file name is emitted, inside a span, with no link; XLinq escapes any markup
            // characters in it.
            messagePartAccumulator.Add(new XElement("span", messagePart.FileName));
        }
    }

}
