/*
 * Declares loading of an HTML document string into an XNode holding its body.
 */
using System.Xml.Linq;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.Html
{
    public interface IHtmlDocumentLoader
    {
        XNode LoadBody(string htmlDocument);
    }
}
