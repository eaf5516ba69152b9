using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Common.Runtime;
using System.Text;
using System.Xml.Linq;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.Html
{
    /// <summary>
    /// Builds the outgoing HTML string by appending each node's XML text inside a single styled
    /// span.
    /// </summary>
    sealed class HtmlStringMessageBuilder : IMessageBuilder<XNode, string>
    {
        /// The following CSS style is used by SFB messages and is required for non-standard fonts to be correctly displayed by SFB clients
        /// This CSS style is required *in addition to* an HTML-style <font> tag
        private const string SfbClientFontStyle = "margin-bottom:0pt;line-height:normal;font-size:10pt;font-family:Segoe UI,sans-serif;color:{0};";

        private const string MessageTypeAttributeName = "data-message-type";
        private const string MessageTypeAttributeAlertValue = "alert";

        // Unfortunately, the alert message wrap is needed for SFB to render the
        // message as an alert, because SFB sets
        // msrtc-event-qualifier:eventvalue:alert

        readonly bool isAlert;
        /// <summary>
        /// Appending an XNode writes its serialized XML, so text has already been escaped by LINQ
        /// to XML.
        /// </summary>
        readonly StringBuilder stringBuilder;

        public HtmlStringMessageBuilder(bool isAlert)
        {
            this.isAlert = isAlert;

            stringBuilder = new StringBuilder();
        }

        public IMessagePartAccumulator<XNode> Add(XNode messagePart)
        {
            AssertionHelper.NotNull(messagePart, nameof(messagePart));

            stringBuilder.Append(messagePart);

            return this;
        }

        /// <summary>
        /// The result is rebuilt on each read, and the nodes added so far stay inside the span.
        /// </summary>
        public string Result
        {
            get
            {
                if (!this.isAlert)
                {
                    // Non-alert messages get the font style with black text and no message-type
                    // attribute.
                    return $@"<span style=""{string.Format(SfbClientFontStyle, "black")}"">{stringBuilder}</span>";
                }

                // Alert messages get red text plus the alert data attribute, and both are needed
                // for the message to show as an alert.
                return $@"<span style=""{string.Format(SfbClientFontStyle, "red")}"" {MessageTypeAttributeName}=""{MessageTypeAttributeAlertValue}"">{stringBuilder}</span>";
            }
        }
    }
}
