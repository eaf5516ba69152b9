/*
 * Takes everything the helpers need in one call: the connector, the shared shim state, an inbound
 * formatter from IMessageContent to the legacy format, an outbound formatter the other way, and a
 * timestamp source.
 */
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim.Formatting;

namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim
{
    public interface IShimHelperFactory
    {
        IShimHelperBundle CreateHelpers(IShimmableConnector connector, IShimConnectorState shimConnectorState, IMessageFormatter<IMessageContent, BaseLegacyFcfFormattedMessage> inboundMessageFormatter, IMessageFormatter<BaseLegacyFcfFormattedMessage, IMessageContent> outboundMessageFormatter, ITimestampProvider timestampProvider);
    }
}
