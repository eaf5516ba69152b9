/*
 * Declares creation of an IHtmlMessageReader over a given XNode of HTML contents.
 */
using System.Xml.Linq;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.Html
{
    public interface IHtmlMessageReaderFactory
    {
        IHtmlMessageReader CreateHtmlMessageReader(XNode htmlContents);
    }
}
