/*
 * Creates a new HtmlStringMessageBuilder on each call, passing on the alert flag that selects the
 * builder's outer span styling.
 */
using CaldaVex.Core.Collaboration.Formatting;
using System.Xml.Linq;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.Html
{
    public sealed class HtmlStringMessageBuilderFactory : IHtmlStringMessageBuilderFactory
    {
        public IMessageBuilder<XNode, string> Create(bool isAlert)
        {
            return new HtmlStringMessageBuilder(isAlert);
        }
    }
}
