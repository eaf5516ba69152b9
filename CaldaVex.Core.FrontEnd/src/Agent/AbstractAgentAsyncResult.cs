namespace CaldaVex.Core.FrontEnd.Agent
{
    using System;
    using CaldaVex.Core.Common.Concurrency.Apm;
    using CaldaVex.Core.Common.Logging;

    /// <summary>
    /// Base async operation result class for agent operations.
    /// </summary>
    /// <typeparam name="T">The value type of the result.</typeparam>
    internal abstract class AbstractAgentAsyncResult<T> : AbstractTimeoutableAsyncResultWithResult<T>
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="AbstractAgentAsyncResult{T}" /> class.
        /// </summary>
        /// <param name="agentStateProvider">The agent state provider.</param>
        /// <param name="channelProvider">The channel provider.</param>
        /// <param name="processTimeout">The process timeout.</param>
        /// <param name="callback">The callback to call on asynchronous completion.</param>
        /// <param name="state">The initial asynchronous state.</param>
        protected AbstractAgentAsyncResult(IAgentStateProvider agentStateProvider, IChannelProvider channelProvider, TimeSpan processTimeout, AsyncCallback callback, object state) :
            base(processTimeout, callback, state)
        {
            // Either provider may be null here; CheckAgentIsActive guards against a null state
            // provider, but the channel checks do not guard against a null channel provider.
            AgentStateProvider = agentStateProvider;
            ChannelProvider = channelProvider;
        }

        /// <summary>
        /// Gets the agent state provider to be used for state provisioning operations.
        /// </summary>
        protected IAgentStateProvider AgentStateProvider { get; }

        /// <summary>
        /// Gets the channel provider to be used for channel provisioning operations.
        /// </summary>
        protected IChannelProvider ChannelProvider { get; }

        /// <summary>
        /// Checks whether the agent is provisioned for an active channel with the specified channel ID and completes with a <see cref="ChannelNotActiveException"/> if it is not.
        /// </summary>
        /// <param name="channelUri">The identifier of the channel to check.</param>
        /// <param name="operationDescription">The description of the operation.</param>
        /// <returns>Whether the agent is provisioned for an active channel with the specified channel ID.</returns>
        protected bool CheckAgentHasActiveChannel(Uri channelUri, string operationDescription)
        {
            // Active is stricter than provisioned: a channel that is still activating or is idle
            // fails this check.
            if (ChannelProvider.HasActiveChannel(channelUri))
            {
                return true;
            }

            var message = "Agent not provisioned for active channel '" + channelUri.AbsoluteUri + "'.";
            Logger.Verbose("Failed to {0}; {1}", operationDescription, message);
            // Completes with CompletedSynchronously, which records whether the failure happened on
            // the calling thread, so callers observe the error through the usual end path.
            Complete(CompletedSynchronously, new ChannelNotActiveException(message));
            return false;
        }

        /// <summary>
        /// Checks whether the agent is provisioned for the channel with the specified channel ID and completes with a <see cref="ChannelNotProvisionedException"/> if it is not.
        /// </summary>
        /// <param name="channelUri">The identifier of the channel to check.</param>
        /// <param name="operationDescription">The description of the operation.</param>
        /// <returns>Whether the agent is provisioned for the channel with the specified channel ID.</returns>
        protected bool CheckAgentHasChannel(Uri channelUri, string operationDescription)
        {
            if (ChannelProvider.HasChannel(channelUri))
            {
                return true;
            }

            var message = "Agent not provisioned for channel '" + channelUri.AbsoluteUri + "'.";
            Logger.Verbose("Failed to {0}; {1}", operationDescription, message);
            Complete(CompletedSynchronously, new ChannelNotProvisionedException(message));
            return false;
        }

        /// <summary>
        /// Checks whether the agent state is <see cref="AgentState.Active"/> and completes with a <see cref="InvalidOperationException"/> if it is not.
        /// </summary>
        /// <param name="operationDescription">The description of the operation.</param>
        /// <returns>Whether the agent state is <see cref="AgentState.Active"/>.</returns>
        protected bool CheckAgentIsActive(string operationDescription)
        {
            // A null state provider counts as not active, so the operation fails with
            // InvalidOperationException instead of a null dereference.
            if (AgentStateProvider != null && AgentStateProvider.State == AgentState.Active)
            {
                return true;
            }

            var message = "Agent is not active.";
            Logger.Verbose("Failed to {0}; {1}", operationDescription, message);
            Complete(CompletedSynchronously, new InvalidOperationException(message));
            return false;
        }

        /// <summary>
        /// Handle timeout of this result (passively by a client failing to process as well as actively via an <see cref="AbstractTimeoutableAsyncResult" />).
        /// This handling could be to do nothing, to complete without an exception, or to complete with an exception (see <see cref="Complete(Exception)" />).
        /// </summary>
        protected override T OnTimeout()
        {
            // On timeout the result is the default of T, for example null for string, and no
            // exception is raised.
            return default (T);
        }
    }
}
