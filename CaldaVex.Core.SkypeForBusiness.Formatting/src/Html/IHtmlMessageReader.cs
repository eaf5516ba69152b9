/*
 * Declares a reader that returns an HtmlReadResult from contents it already holds.
 */
namespace CaldaVex.Core.SkypeForBusiness.Formatting.Html
{
    public interface IHtmlMessageReader
    {
        HtmlReadResult ReadContents();
    }
}
