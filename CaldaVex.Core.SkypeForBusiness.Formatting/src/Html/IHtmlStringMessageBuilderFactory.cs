/*
 * Declares creation of a builder that gathers XNode parts into one string, with the isAlert flag
 * fixed when it is created.
 */
using CaldaVex.Core.Collaboration.Formatting;
using System.Xml.Linq;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.Html
{
    public interface IHtmlStringMessageBuilderFactory
    {
        IMessageBuilder<XNode, string> Create(bool isAlert);
    }
}
