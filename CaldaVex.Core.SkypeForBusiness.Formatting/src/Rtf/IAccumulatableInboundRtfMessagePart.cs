namespace CaldaVex.Core.SkypeForBusiness.Formatting.Rtf
{
    /// <summary>
    /// Marks a part that the inbound RTF message builder collects while reading a message; story
    /// titles and download link placeholders are folded into the message when it is built.
    /// </summary>
    public interface IAccumulatableInboundRtfMessagePart
    {
    }
}
