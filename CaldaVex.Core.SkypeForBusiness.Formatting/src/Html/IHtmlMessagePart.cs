namespace CaldaVex.Core.SkypeForBusiness.Formatting.Html
{
    /// <summary>
    /// Marks a part of an HTML message (text or hyperlink) as read from or written to HTML.
    /// </summary>
    public interface IHtmlMessagePart
    {
    }
}
