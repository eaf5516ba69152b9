using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim.Formatting;

namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim
{
    /// <summary>
    /// A factory suited to the creation of <see cref="IShimHelperBundle"/>s.
    /// </summary>
    public sealed class ShimHelperFactory : IShimHelperFactory
    {
        /// <summary>
        /// Creates a <see cref="IShimHelperBundle"/> from the given arguments.
        /// </summary>
        /// <param name="connector">The shimmable connector.</param>
        /// <param name="shimConnectorState">The state of the shim connector.</param>
        /// <param name="inboundMessageFormatter">The inbound message formatter.</param>
        /// <param name="outboundMessageFormatter">The outbound message formatter.</param>
        /// <param name="timestampProvider">The timestamp provider.</param>
        /// <returns>The shim helper bundle.</returns>
        public IShimHelperBundle CreateHelpers(IShimmableConnector connector, IShimConnectorState shimConnectorState, IMessageFormatter<IMessageContent, BaseLegacyFcfFormattedMessage> inboundMessageFormatter, IMessageFormatter<BaseLegacyFcfFormattedMessage, IMessageContent> outboundMessageFormatter, ITimestampProvider timestampProvider)
        {
            // All five dependencies are checked up front, so a null argument fails here rather
            // than inside one of the helpers.
            AssertionHelper.NotNull(connector, nameof(connector));
            AssertionHelper.NotNull(shimConnectorState, nameof(shimConnectorState));
            AssertionHelper.NotNull(inboundMessageFormatter, nameof(inboundMessageFormatter));
            AssertionHelper.NotNull(outboundMessageFormatter, nameof(outboundMessageFormatter));
            AssertionHelper.NotNull(timestampProvider, nameof(timestampProvider));

            // The messaging helper is created first because the group helper is built on top of
            // it.
            ShimMessagingHelper shimMessagingHelper = new ShimMessagingHelper(connector, shimConnectorState, inboundMessageFormatter, outboundMessageFormatter);
            ShimGroupHelper shimGroupHelper = new ShimGroupHelper(connector, shimConnectorState, shimMessagingHelper, timestampProvider);
            ShimUsersHelper shimUsersHelper = new ShimUsersHelper(connector, shimConnectorState);
            ShimPreferencesHelper shimPreferencesHelper = new ShimPreferencesHelper(connector, shimConnectorState);
            // The bundle's argument order is group, messaging, preferences, users, which is
            // different from the order the helpers are created in.
            return new ShimHelperBundle(shimGroupHelper, shimMessagingHelper, shimPreferencesHelper, shimUsersHelper);
        }
    }
}
