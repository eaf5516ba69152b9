namespace CaldaVex.Core.SkypeForBusiness.Formatting.Rtf
{
    /// <summary>
    /// Marks a part of an RTF message (text, hyperlink, download link) as read from or written to RTF.
    /// </summary>
    public interface IRtfMessagePart
    {
    }
}
