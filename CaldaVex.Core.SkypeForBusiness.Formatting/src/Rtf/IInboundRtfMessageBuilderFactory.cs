/*
 * Declares creation of a new IInboundRtfMessageBuilder.
 */
namespace CaldaVex.Core.SkypeForBusiness.Formatting.Rtf
{
    public interface IInboundRtfMessageBuilderFactory
    {
        IInboundRtfMessageBuilder CreateInboundRtfMessageBuilder();
    }
}
