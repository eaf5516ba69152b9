/*
 * Declares parsing of a message string into an RtfMessage.
 */
namespace CaldaVex.Core.SkypeForBusiness.Formatting.Rtf
{
    public interface IRtfMessageParser
    {
        RtfMessage ParseMessage(string message);
    }
}
