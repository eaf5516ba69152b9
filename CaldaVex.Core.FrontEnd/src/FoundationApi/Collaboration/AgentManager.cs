/*
 * Keeps a thread-safe map from agent ID to throttleable agent and offers lookup, add, remove,
 * configuration updates and throttle changes on top of it. AddAgent builds agents with the
 * injected factory and stores them under the configuration's ID. Every per-agent operation first
 * finds its agent through GetAgent, which throws when the ID is unknown. Configuration and
 * throttle changes are started with the agent's Begin methods and are not awaited. The agent is
 * passed as async state, so a static completion callback can call the matching End method and log
 * any failure. Disposing the manager disposes every stored agent.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Throttling;
using CaldaVex.Core.FrontEnd.Agent;
using CaldaVex.Core.FrontEnd.FoundationApi.Model;

namespace CaldaVex.Core.FrontEnd.FoundationApi.Collaboration
{
    /// <summary>
    /// Acts against agents on behalf of the API, acting as a layer of abstraction between the API and agents while providing useful management services.
    /// <para/>
    /// This class is thread safe.
    /// </summary>
    /// <remarks>
    /// Agents represent active communication channels. As such, the agent manager is required for this API to function in any capacity.
    /// </remarks>
    public sealed class AgentManager : IAgentManager
    {
        /// <summary>
        /// Passed as the first of the three timeouts handed to the agent factory in AddAgent; the
        /// other two are the get-events and log-on timeouts below.
        /// </summary>
        private static readonly TimeSpan DefaultAgentOperationTimeout = TimeSpan.Zero;
        private static readonly TimeSpan LogOnAgentOperationTimeout = TimeSpan.FromSeconds(30);
        private static readonly TimeSpan GetEventsAgentOperationTimeout = TimeSpan.FromSeconds(30);

        /// <summary>
        /// Used as the interval of every time-bounded policy built in SetThrottle, for both the
        /// untargeted and the targeted message throttles.
        /// </summary>
        private static readonly TimeSpan TimeBoundedThrottleInterval = TimeSpan.FromSeconds(60);

        /// <summary>
        /// Keyed by agent ID; ConcurrentDictionary lets concurrent callers add, look up and remove
        /// agents without extra locking in this class.
        /// </summary>
        private readonly ConcurrentDictionary<string, IThrottleableAgent> agents;
        private readonly IAgentFactory agentFactory;

        /// <summary>
        /// Creates a new AgentManager instance.
        /// </summary>
        /// <param name="agentFactory">The agent factory for use by this instance.</param>
        public AgentManager(IAgentFactory agentFactory)
        {
            this.agentFactory = agentFactory;
            agents = new ConcurrentDictionary<string, IThrottleableAgent>();
        }

        /// <summary>
        /// Gets the agent with the specified ID.
        /// </summary>
        /// <param name="agentId">The agent ID.</param>
        /// <returns>The agent with the specified ID.</returns>
        public IThrottleableAgent GetAgent(string agentId)
        {
            // Every per-agent operation in this class goes through here, so an unknown ID surfaces
            // as AgentNotFoundException from all of them; a null ID makes ConcurrentDictionary
            // throw ArgumentNullException instead.
            if (!agents.TryGetValue(agentId, out var agent))
            {
                throw new AgentNotFoundException("Agent with ID '" + agentId + "' does not exist.");
            }

            return agent;
        }

        /// <summary>
        /// Removes and disposes of the specified agent.
        /// </summary>
        /// <param name="agentId">The agent ID.</param>
        public void RemoveAgent(string agentId)
        {
            // Removing an unknown ID does nothing: TryRemove returns false, agent stays null and
            // the null-conditional call skips disposal. The agent leaves the map before it is
            // disposed, so GetAgent stops returning it before disposal begins.
            agents.TryRemove(agentId, out var agent);
            agent?.Dispose();
        }

        /// <summary>
        /// Adds a new agent with the specified configuration.
        /// </summary>
        /// <remarks>
        /// The agent manager assumes ownership of the added agent and will be responsible for managing its disposal. This means it is 'illegal' for consumers to dispose of the agent directly.
        /// </remarks>
        /// <param name="agentConfiguration">The desired agent configuration.</param>
        /// <returns>The agent.</returns>
        /// <exception cref="AgentAlreadyExistsException">An agent with the specified ID already exists.</exception>
        public IThrottleableAgent AddAgent(AgentConfiguration agentConfiguration)
        {
            Logger.Info("Creating agent with configuration '{0}'.", agentConfiguration);

            // The agent is created before the ID is checked, so a duplicate ID still costs a full
            // factory call. TryAdd is the single atomic check, which stops two concurrent adds of
            // the same ID from both succeeding.
            var agent = agentFactory.CreateAgent(agentConfiguration, DefaultAgentOperationTimeout, GetEventsAgentOperationTimeout, LogOnAgentOperationTimeout);
            if (!agents.TryAdd(agentConfiguration.Id, agent))
            {
                string errorMessage = "The agent with ID '" + agentConfiguration.Id + "' already exists. It must be removed before being re-added.";

                // Only the newly created agent is disposed; the agent already stored under this ID
                // stays registered and untouched.
                agent.Dispose();
                throw new AgentAlreadyExistsException(errorMessage);
            }

            return agent;
        }

        /// <summary>
        /// Gets all agents managed by this agent manager instance.
        /// </summary>
        /// <returns>All agents.</returns>
        public IEnumerable<IThrottleableAgent> GetAllAgents()
        {
            return agents.Values;
        }

        /// <summary>
        /// Updates the specified agent configuration using the specified updated configuration.
        /// </summary>
        /// <remarks>
        /// The configuration to update does not need to represent all known configuration options for an agent. For instance, if <see cref="AgentConfiguration.Name"/> is not specified, the name will not be updated.
        /// </remarks>
        /// <param name="agentId">The agent ID.</param>
        /// <param name="agentConfiguration">The agent configuration to update.</param>
        public void UpdateAgentConfiguration(string agentId, AgentConfiguration agentConfiguration)
        {
            var agent = GetAgent(agentId);
            // The three updates are all started without waiting, so they may finish in any order,
            // and a failure in one does not stop the others. Each failure is only logged by its
            // completion callback, and the caller gets no error for it.
            agent.BeginSetChannels(agentConfiguration.Channels, SetChannelsCompleted, agent);
            agent.BeginSetLogOnName(agentConfiguration.LogOnName, SetLogOnNameCompleted, agent);
            agent.BeginSetMetadata(agentConfiguration.MetaData, SetMetaDataCompleted, agent);
        }

        /// <summary>
        /// Clears the throttle of the specified type for the specified agent.
        /// </summary>
        /// <param name="agentId">The agent ID.</param>
        /// <param name="provisionedThrottleType">The provisioned throttle type to clear for the specified agent.</param>
        public void ClearThrottle(string agentId, ProvisionedThrottleType provisionedThrottleType)
        {
            var agent = GetAgent(agentId);
            // Each case clears a throttle only when one is currently set, passing null to the
            // matching Begin method; a value outside the three handled types throws
            // ArgumentException after the agent lookup has already succeeded.
            switch (provisionedThrottleType)
            {
                case ProvisionedThrottleType.ConcurrentTransfers:
                    // The concurrent-transfers type is checked against the file upload policy and
                    // cleared through the transfer throttle setter.
                    if (agent.FileUploadThrottlePolicy != null)
                    {
                        Logger.Info("Clearing file transfer throttles on agent '{0}'.", agentId);
                        agent.BeginSetTransferThrottles(null, SetTransferThrottlesCompleted, agent);
                    }
                    else
                    {
                        Logger.Verbose("Skipping operation to clear file download throttle on agent '{0}' as no throttle is currently configured.", agentId);
                    }
                    break;
                case ProvisionedThrottleType.MessagesPerMinute:

                    // The MessagesPerMinute type maps to the untargeted message throttle.
                    if (agent.UntargetedMessageThrottlePolicy != null)
                    {
                        Logger.Info("Clearing untargeted messages throttle on agent '{0}'.", agentId);
                        agent.BeginSetUntargetedMessageThrottle(null, SetUntargetedMessageThrottlesCompleted, agent);
                    }
                    else
                    {
                        Logger.Verbose("Skipping operation to clear untargeted messages throttle on agent '{0}' as no throttle is currently configured.", agentId);
                    }
                    break;
                case ProvisionedThrottleType.TargetedMessagesPerMinute:

                    if (agent.TargetedMessageThrottlePolicy != null)
                    {
                        Logger.Info("Clearing targeted messages throttle on agent '{0}'.", agentId);
                        agent.BeginSetTargetedMessageThrottle(null, SetTargetedMessageThrottlesCompleted, agent);
                    }
                    else
                    {
                        Logger.Verbose("Skipping operation to clear targeted messages throttle on agent '{0}' as no throttle is currently configured.", agentId);
                    }
                    break;
                default:
                    throw new ArgumentException(string.Format("Cannot clear throttle for agent '{0}' of unknown type '{1}'", agentId, provisionedThrottleType));
            }
        }

        /// <summary>
        /// Sets the specified agent throttle using the specified configuration.
        /// </summary>
        /// <param name="agentId">The agent ID.</param>
        /// <param name="throttleConfiguration">The throttle configuration to use.</param>
        public void SetThrottle(string agentId, ThrottleConfiguration throttleConfiguration)
        {
            // The provisioning check runs before the agent lookup. An ID missing from the
            // configuration throws InvalidOperationException even when the agent exists, while a
            // provisioned but unknown ID throws AgentNotFoundException.
            if (!throttleConfiguration.Agents.Contains(agentId))
            {
                throw new InvalidOperationException("Cannot apply throttle as the given agent ID '" + agentId + "' is not provisioned in the throttle configuration.");
            }

            ProvisionedThrottleType throttleType = throttleConfiguration.ThrottleType;
            // The single Threshold value becomes MaxConcurrentOperations for whichever policy is
            // built below.
            int maxConcurrentOperations = throttleConfiguration.Threshold;
            var agent = GetAgent(agentId);
            switch (throttleType)
            {
                case ProvisionedThrottleType.ConcurrentTransfers:
                    // A new policy is sent only if none exists or the current limit differs. With
                    // a current limit of 5, a threshold of 5 logs a skip and a threshold of 6
                    // builds and sends a new policy. The cast expects the existing policy to be a
                    // MaxConcurrentOperationsThrottlePolicy, as built here; any other type throws
                    // InvalidCastException.
                    if (agent.FileUploadThrottlePolicy == null || ((MaxConcurrentOperationsThrottlePolicy)agent.FileUploadThrottlePolicy).MaxConcurrentOperations != maxConcurrentOperations)
                    {
                        Logger.Info("Setting file transfer throttles on agent '{0}' to '{1}'.", agentId, maxConcurrentOperations);
                        // Each new policy gets its own new ConcurrentOperationsCounter rather than
                        // sharing the previous policy's counter.
                        var fileTransferThrottlePolicy = new MaxConcurrentOperationsThrottlePolicy(new ConcurrentOperationsCounter())
                        {
                            Enabled = true,
                            MaxConcurrentOperations = maxConcurrentOperations,
                        };
                        agent.BeginSetTransferThrottles(fileTransferThrottlePolicy, SetTransferThrottlesCompleted, agent);
                    }
                    else
                    {
                        Logger.Info("Skipping operation to set file transfer throttles on agent '{0}' as the threshold is already '{1}'.", agentId, maxConcurrentOperations);
                    }
                    break;
                case ProvisionedThrottleType.MessagesPerMinute:
                    // The limit is read through two casts, first the time-bounded wrapper and then
                    // its inner policy, matching the shape built just below; a policy of any other
                    // shape throws InvalidCastException.
                    if (agent.UntargetedMessageThrottlePolicy == null || ((MaxConcurrentOperationsThrottlePolicy)((TimeBoundedThrottlePolicy)agent.UntargetedMessageThrottlePolicy).InnerPolicy).MaxConcurrentOperations != maxConcurrentOperations)
                    {
                        Logger.Info("Setting untargeted message throttle on agent '{0}' to '{1}'.", agentId, maxConcurrentOperations);
                        // The untargeted throttle is the same max-operations policy wrapped in a
                        // TimeBoundedThrottlePolicy. For a threshold of 100, the inner limit is
                        // 100 and the wrapper interval is 60 seconds.
                        var untargetedMessageThrottlePolicy = new TimeBoundedThrottlePolicy(new MaxConcurrentOperationsThrottlePolicy(new ConcurrentOperationsCounter())
                        {
                            Enabled = true,
                            MaxConcurrentOperations = maxConcurrentOperations,
                        }, TimeBoundedThrottleInterval);
                        agent.BeginSetUntargetedMessageThrottle(untargetedMessageThrottlePolicy, SetUntargetedMessageThrottlesCompleted, agent);
                    }
                    else
                    {
                        Logger.Info("Skipping operation to set untargeted message throttle on agent '{0}' as the threshold is already '{1}'.", agentId, maxConcurrentOperations);
                    }
                    break;
                case ProvisionedThrottleType.TargetedMessagesPerMinute:
                    // This is the same check as the untargeted case, but it goes through the
                    // targeted wrapper and inner policy types; when the current limit equals the
                    // threshold, no new policy is sent.
                    if (agent.TargetedMessageThrottlePolicy == null || ((TargetedMaxConcurrentOperationsThrottlePolicy)((TargetedTimeBoundedThrottlePolicy)agent.TargetedMessageThrottlePolicy).InnerPolicy).MaxConcurrentOperations != maxConcurrentOperations)
                    {
                        Logger.Info("Setting targeted message throttle on agent '{0}' to '{1}'.", agentId, maxConcurrentOperations);
                        // The targeted variant takes a counter factory instead of a single counter
                        // and is wrapped in the targeted time-bounded policy with the same
                        // 60-second interval.
                        var targetedMessageThrottlePolicy = new TargetedTimeBoundedThrottlePolicy(new TargetedMaxConcurrentOperationsThrottlePolicy(new ConcurrentOperationsCounterFactory())
                        {
                            Enabled = true,
                            MaxConcurrentOperations = maxConcurrentOperations,
                        }, TimeBoundedThrottleInterval);
                        agent.BeginSetTargetedMessageThrottle(targetedMessageThrottlePolicy, SetTargetedMessageThrottlesCompleted, agent);
                    }
                    else
                    {
                        Logger.Info("Skipping operation to set targeted messages throttle on agent '{0}' as no throttle is currently configured.", agentId);
                    }
                    break;
                default:
                    // Unknown throttle types are rejected only after the provisioning check and
                    // the agent lookup have both passed.
                    throw new ArgumentException(string.Format("Cannot set throttle for agent '{0}' of unknown type '{1}'.", agentId, throttleType));
            }
        }

        /// <summary>
        /// Disposes of this instance and releases resources.
        /// </summary>
        public void Dispose()
        {
            // Every stored agent is disposed, including those already handed out by GetAgent or
            // AddAgent, because the manager owns them.
            foreach (var agent in agents.Values)
            {
                agent.Dispose();
            }
        }

        /// <summary>
        /// Completion callback for BeginSetTransferThrottles; it is static and gets its agent back
        /// from AsyncState.
        /// </summary>
        private static void SetTransferThrottlesCompleted(IAsyncResult asyncResult)
        {
            // The state is cast to the concrete Agent.Agent, whose End methods are called below;
            // when the state is not one, the callback returns without calling End.
            var agent = asyncResult.AsyncState as Agent.Agent;
            if (agent == null)
            {
                return;
            }

            // Exceptions from End are caught and logged here, because nothing else observes the
            // outcome of the Begin call made in SetThrottle or ClearThrottle.
            try
            {
                agent.EndSetTransferThrottles(asyncResult);
            }
            catch (Exception exception)
            {
                Logger.Error("Failed to set transfer throttles for agent '{0}'.", exception, agent.AgentId);
            }
        }

        /// <summary>
        /// Follows the transfer callback: it recovers the agent from AsyncState, calls its End
        /// method and logs a failure instead of letting it escape the callback.
        /// </summary>
        private static void SetTargetedMessageThrottlesCompleted(IAsyncResult asyncResult)
        {
            var agent = asyncResult.AsyncState as Agent.Agent;
            if (agent == null)
            {
                return;
            }

            try
            {
                agent.EndSetTargetedMessageThrottles(asyncResult);
            }
            catch (Exception exception)
            {
                Logger.Error("Failed to set targeted message throttles for agent '{0}'.", exception, agent.AgentId);
            }
        }

        /// <summary>
        /// Handles completions of BeginSetUntargetedMessageThrottle, which both SetThrottle and
        /// ClearThrottle start.
        /// </summary>
        private static void SetUntargetedMessageThrottlesCompleted(IAsyncResult asyncResult)
        {
            var agent = asyncResult.AsyncState as Agent.Agent;
            if (agent == null)
            {
                return;
            }

            try
            {
                agent.EndSetUntargetedMessageThrottles(asyncResult);
            }
            catch (Exception exception)
            {
                Logger.Error("Failed to set untargeted message throttles for agent '{0}'.", exception, agent.AgentId);
            }
        }

        /// <summary>
        /// The completion callbacks for the three updates started by UpdateAgentConfiguration
        /// follow the same pattern, but their error logs build the agent ID into the message text.
        /// </summary>
        private static void SetChannelsCompleted(IAsyncResult asyncResult)
        {
            var agent = asyncResult.AsyncState as Agent.Agent;
            if (agent == null)
            {
                return;
            }

            try
            {
                agent.EndSetChannels(asyncResult);
            }
            catch (Exception exception)
            {
                Logger.Error("Failed to set channels for agent '" + agent.AgentId + "'.", exception);
            }
        }

        private static void SetLogOnNameCompleted(IAsyncResult asyncResult)
        {
            var agent = asyncResult.AsyncState as Agent.Agent;
            if (agent == null)
            {
                return;
            }

            try
            {
                agent.EndSetLogOnName(asyncResult);
            }
            catch (Exception exception)
            {
                Logger.Error("Failed to set log on name for agent '" + agent.AgentId + "'.", exception);
            }
        }

        private static void SetMetaDataCompleted(IAsyncResult asyncResult)
        {
            var agent = asyncResult.AsyncState as Agent.Agent;
            if (agent == null)
            {
                return;
            }

            try
            {
                agent.EndSetMetadata(asyncResult);
            }
            catch (Exception exception)
            {
                Logger.Error("Failed to set metadata for agent '" + agent.AgentId + "'.", exception);
            }
        }
    }
}
