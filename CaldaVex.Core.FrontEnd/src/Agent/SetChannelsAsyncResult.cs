/*
 * Replaces the agent's set of channels through the agent channel manager, after checking that the
 * agent is active. Process completes synchronously, either plainly on success or with a
 * ChannelRequestFailedException when anything inside the try block throws. The exception's details
 * go to the log rather than to the caller.
 */
namespace CaldaVex.Core.FrontEnd.Agent
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using Common.Collections;
    using Common.Logging;

    internal sealed class SetChannelsAsyncResult : AbstractAgentAsyncResult<String>
    {
        private readonly IEnumerable<Uri> newChannels;

        private readonly IAgentChannelManager agentChannelManager;

        public SetChannelsAsyncResult(
            IEnumerable<Uri> newChannels,
            IAgentChannelManager agentChannelManager,
            IAgentStateProvider agentStateProvider,
            IChannelProvider channelProvider,
            TimeSpan processTimeout,
            AsyncCallback callback,
            Object state)
            : base(agentStateProvider, channelProvider, processTimeout, callback, state)
        {
            this.newChannels = newChannels;
            this.agentChannelManager = agentChannelManager;
        }

        protected override void Process()
        {
            Logger.Verbose("Processing operation to set {0} channels.", this.newChannels.Count());

            try
            {
                // Sits inside the try, so an exception thrown by the check itself is also turned
                // into the failure result below.
                if (!this.CheckAgentIsActive("Set channels"))
                {
                    return;
                }

                this.agentChannelManager.SetChannels(this.newChannels);
                // Reached only after SetChannels returns without throwing; no result value is
                // supplied.
                this.Complete(true);
            }
            catch (Exception exception)
            {
                // The logging is passed as a lambda, and the caught exception is written to the
                // log only. The caller receives a generic ChannelRequestFailedException with no
                // inner exception.
                this.Complete(
                    true,
                    () => Logger.Error(
                        "Failed to set channels for agent with ID '{0}'. See inner exception for details.",
                        exception,
                        this.AgentStateProvider.AgentId),
                    new ChannelRequestFailedException(
                        "Failed to set channels due to internal error."));
            }
        }
    }
}
