/*
 * Declares parsing of an HTML message string into an HtmlReadResult of parts plus an alert flag.
 */
namespace CaldaVex.Core.SkypeForBusiness.Formatting.Html
{
    public interface IHtmlMessageParser
    {
        HtmlReadResult ParseMessage(string htmlMessage);
    }
}
