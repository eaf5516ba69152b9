/*
 * Hands out a fresh InboundRtfMessageBuilder on every call, since each builder holds the state of
 * one message and has no reset.
 */
namespace CaldaVex.Core.SkypeForBusiness.Formatting.Rtf
{
    public sealed class InboundRtfMessageBuilderFactory : IInboundRtfMessageBuilderFactory
    {
        public IInboundRtfMessageBuilder CreateInboundRtfMessageBuilder()
        {
            return new InboundRtfMessageBuilder();
        }
    }
}
