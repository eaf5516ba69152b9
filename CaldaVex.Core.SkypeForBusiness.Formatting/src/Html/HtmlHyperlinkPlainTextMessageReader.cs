/*
 * Walks an XML tree of HTML content depth-first in document order and splits it into a list of
 * parts: runs of plain text become HtmlTextMessagePart and each <a> element becomes an
 * HtmlHyperlinkMessagePart. Text is gathered in a shared StringBuilder and flushed as a text part
 * whenever an anchor is reached and once more at the end, so text and links keep their original
 * order. The constructor seeds the node stack, and ReadContents consumes it along with the
 * accumulators, so each instance serves a single read.
 */
using CaldaVex.Core.Common.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.Html
{
    internal sealed class HtmlHyperlinkPlainTextMessageReader : IHtmlMessageReader
    {
        private const string UserLinkSipPrefix = "sip:";
        private const string MessageTypeAttributeName = "data-message-type";
        private const string MessageTypeAttributeAlertValue = "alert";

        /// <summary>
        /// Applied only to whitespace-only text nodes, so line breaks that merely sit between tags
        /// vanish while line breaks inside real text are kept.
        /// </summary>
        private static readonly Regex NewLineRegex = new Regex(@"[\r\n]", RegexOptions.Compiled);
        private static readonly Regex NonBreakingSpaceRegex = new Regex("\u00A0", RegexOptions.Compiled);

        private readonly IList<IHtmlMessagePart> messagePartAccumulator;
        private readonly StringBuilder plainTextAccumulator;
        /// <summary>
        /// Holds the nodes still to visit; popping yields document order because children are
        /// pushed last-first.
        /// </summary>
        private readonly Stack<XNode> nodeStack;

        public HtmlHyperlinkPlainTextMessageReader(XNode htmlContentRoot)
        {
            AssertionHelper.NotNull(htmlContentRoot, "htmlContentRoot");

            this.messagePartAccumulator = new List<IHtmlMessagePart>();
            this.plainTextAccumulator = new StringBuilder();

            this.nodeStack = new Stack<XNode>();
            this.nodeStack.Push(htmlContentRoot);
        }

        public HtmlReadResult ReadContents()
        {
            // Evaluated before the loop, while the stack still holds only the root node.
            bool isAlert = IsAlert(this.nodeStack.Peek());

            while (this.nodeStack.Any())
            {
                var currentNode = this.nodeStack.Pop();

                // Children are pushed last to first so the first child is popped next, giving a
                // pre-order walk without recursion; for <p>a<a>b</a>c</p> nodes pop as p, "a", the
                // anchor, then "c", and "b" is never pushed.
                foreach (var subNode in GetSubNodesInReverseOrder(currentNode))
                {
                    this.nodeStack.Push(subNode);
                }

                this.ReadNode(currentNode);
            }

            // Flushes text that follows the last anchor, or all of the text when there was no
            // anchor.
            if (plainTextAccumulator.Length > 0)
            {
                this.messagePartAccumulator.Add(new HtmlTextMessagePart(this.plainTextAccumulator.ToString()));
                this.plainTextAccumulator.Clear();
            }

            return new HtmlReadResult(this.messagePartAccumulator, isAlert);
        }
        public override string ToString()
        {
            return "[HTML Hyperlink Plain Text Message Reader]";
        }

        private static IEnumerable<XNode> GetSubNodesInReverseOrder(XNode node)
        {
            AssertionHelper.NotNull(node, nameof(node));

            // Non-container nodes have no children, and anchors are kept whole so their inner text
            // is read once by ReadAnchorElement rather than also being added as plain text.
            if (!(node is XContainer container) || IsAnchorElement(container))
            {
                // A <a> element is always a leaf.

                yield break;
            }

            var currentSubNode = container.LastNode;
            while (currentSubNode != null)
            {
                yield return currentSubNode;

                currentSubNode = currentSubNode.PreviousNode;
            }
        }

        private static bool IsAlert(XNode rootNode)
        {
            // Searches the document's root element and its descendants in document order for the
            // first element named span, ignoring case; a root that is not an XDocument, or a
            // document with no span, yields false.
            AssertionHelper.NotNull(rootNode, nameof(rootNode));

            // Use the root node to find if the first <span> tag has the attribute data-message-type="alert"

            var messageTypeSpan = ((rootNode as XDocument)?.Root)
                ?.DescendantsAndSelf()
                .FirstOrDefault(e => e.Name.LocalName.Equals("span", StringComparison.OrdinalIgnoreCase));
            if (messageTypeSpan == null)
            {
                return false;
            }

            var messageTypeAttribute = messageTypeSpan.Attribute(MessageTypeAttributeName);
            // The attribute name must match exactly, but its value is compared ignoring case, so
            // "ALERT" also counts.
            return messageTypeAttribute != null
                && messageTypeAttribute.Value.Equals(MessageTypeAttributeAlertValue, StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsAnchorElement(XNode node)
        {
            AssertionHelper.NotNull(node, nameof(node));

            var e = node as XElement;
            return e != null
                && e.Name.LocalName.Equals("a", StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsBrElement(XNode node)
        {
            AssertionHelper.NotNull(node, nameof(node));

            var e = node as XElement;
            return e != null
                && e.Name.LocalName.Equals("br", StringComparison.OrdinalIgnoreCase);
        }

        private void ReadNode(XNode node)
        {
            AssertionHelper.NotNull(node, nameof(node));

            if (node is XText textNode)
            {
                // A node of "\r\n  " becomes "  ", whereas "Hi\r\nthere" is kept unchanged;
                // non-breaking spaces then become ordinary spaces in every text node.
                string textNodeValue = string.IsNullOrWhiteSpace(textNode.Value) ? NewLineRegex.Replace(textNode.Value, string.Empty) : textNode.Value;
                textNodeValue = NonBreakingSpaceRegex.Replace(textNodeValue, " ");
                this.plainTextAccumulator.Append(textNodeValue);

                return;
            }

            if (IsBrElement(node))
            {
                // A <br> adds the platform newline to the current text run; any children it has
                // were already pushed and are still visited.
                this.plainTextAccumulator.Append(Environment.NewLine);
                return;
            }

            // Other elements add nothing themselves; only their child nodes, already pushed, are
            // read.
            if (!IsAnchorElement(node))
            {
                return;
            }

            // Pending text is flushed first so it lands before the hyperlink part.
            if (this.plainTextAccumulator.Length > 0)
            {
                this.messagePartAccumulator.Add(new HtmlTextMessagePart(this.plainTextAccumulator.ToString()));
                this.plainTextAccumulator.Clear();
            }

            ReadAnchorElement((XElement)node);
        }

        private void ReadAnchorElement(XElement anchorElement)
        {
            AssertionHelper.NotNull(anchorElement, nameof(anchorElement));

            var href = anchorElement.Attribute(XName.Get("href", string.Empty))?.Value;
            string url;

            // Without an href, the title is used only when, after URL decoding, it starts with
            // "sip:" in any case; otherwise the URL is empty.
            if (href == null)
            {
                var title = anchorElement.Attribute(XName.Get("title", string.Empty))?.Value;
                url = string.IsNullOrEmpty(title) ? String.Empty : WebUtility.UrlDecode(title);

                if (!url.StartsWith(UserLinkSipPrefix, StringComparison.OrdinalIgnoreCase))
                {
                    url = String.Empty;
                }
            }
            else
            {
                // An empty href stays empty; otherwise it is URL-decoded, so "%20" becomes a
                // space.
                url = string.IsNullOrEmpty(href) ? String.Empty : WebUtility.UrlDecode(href);
            }

            // Value joins all descendant text; when it is empty the URL doubles as the display
            // text, and a part is added only if that still leaves some text, so an anchor with no
            // text and no usable URL is dropped.
            var linkText = anchorElement.Value;
            linkText = string.IsNullOrEmpty(linkText) ? url : linkText;

            if (!string.IsNullOrEmpty(linkText))
            {
                messagePartAccumulator.Add(new HtmlHyperlinkMessagePart(linkText, url));
            }
        }
    }
}
