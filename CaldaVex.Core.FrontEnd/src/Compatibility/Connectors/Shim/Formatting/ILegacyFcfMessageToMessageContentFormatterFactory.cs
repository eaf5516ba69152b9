/*
 * Produces an inbound and an outbound formatter, both typed to convert
 * BaseLegacyFcfFormattedMessage into IMessageContent.
 */
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim.Formatting
{
    public interface ILegacyFcfMessageToMessageContentFormatterFactory
    {
        IMessageFormatter<BaseLegacyFcfFormattedMessage, IMessageContent> CreateInboundMessageFormatter();

        IMessageFormatter<BaseLegacyFcfFormattedMessage, IMessageContent> CreateOutboundMessageFormatter();
    }
}
