/*
 * Carries out one request to change the agent's state in a channel, which here means forwarding a
 * composing indication to the chat connector. Process runs the three base-class checks in turn:
 * the agent is active, the channel is provisioned and the channel is active. Each check completes
 * the operation with an exception on failure. After the checks pass, Process translates the
 * channel URI and sends the indication.
 */
namespace CaldaVex.Core.FrontEnd.Agent
{
    using System;
    using CaldaVex.Core.Collaboration.Model;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.FrontEnd.Compatibility.Connectors;
    using CaldaVex.Core.FrontEnd.Compatibility.Model;

    internal sealed class UpdateChannelAgentStateAsyncResult : AbstractAgentAsyncResult<string>
    {
        private readonly Uri channelId;
        private readonly ChannelAgentState channelAgentState;
        private readonly IChannelService channelService;
        private readonly IConnector connector;

        private string translatedChannelId;

        public UpdateChannelAgentStateAsyncResult(Uri channelId, ChannelAgentState channelAgentState, IChannelService channelService, IConnector connector, IAgentStateProvider agentStateProvider, IChannelProvider channelProvider, TimeSpan processTimeout, AsyncCallback callback, object state) :
            base(agentStateProvider, channelProvider, processTimeout, callback, state)
        {
            this.channelId = channelId;
            this.channelAgentState = channelAgentState;
            this.channelService = channelService;
            this.connector = connector;
        }

        protected override void Process()
        {
            Logger.Verbose("Processing operation to update agent channel state {0} for channel '{1}'.", channelAgentState, channelId);

            // The same description is used in the failure log line of each of the three checks.
            string operationDescription = string.Format("update agent channel state in channel '{0}' to '{1}'", channelId, channelAgentState);

            if (!CheckAgentIsActive(operationDescription))
            {
                return;
            }

            // Order matters: an unprovisioned channel fails here with
            // ChannelNotProvisionedException, before the active check could report
            // ChannelNotActiveException instead.
            if (!CheckAgentHasChannel(channelId, operationDescription))
            {
                return;
            }

            if (!CheckAgentHasActiveChannel(channelId, operationDescription))
            {
                return;
            }

            // Translate after checks because we don't want to rely on encoding scheme and URI support if the channel isn't active or doesn't exist
            translatedChannelId = channelService.TranslateApiChannelUri(channelId);

            if (channelAgentState.IsComposing.HasValue)
            {
                // True maps to Typing and false to Idle; a null IsComposing sends nothing.
                var composingState = channelAgentState.IsComposing.Value ? ComposingState.Typing : ComposingState.Idle;
                Logger.Verbose("Notifying composing for channel '{0}' as '{1}' as part of updating agent channel state '{2}'.", translatedChannelId, composingState, channelAgentState);
                connector.ChangeComposingState(translatedChannelId, composingState);
            }
            else
            {
                Logger.Verbose("Ignoring processing operation to update agent channel state {0} for channel '{1}' as no state updates were specified.", channelAgentState, channelId);
            }

            // Reached whether or not a composing change was sent, so a request with no updates
            // still completes.
            Complete(true);
        }
    }
}
