using CaldaVex.Core.FrontEnd.Agent;
using CaldaVex.Core.FrontEnd.FoundationApi.Model;
using System;
using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.FoundationApi.Collaboration
{
    /// <summary>
    /// Disposing the manager ends management of every agent it holds. Lookup, update and
    /// clear-throttle calls reject unknown ids with ArgumentOutOfRangeException.
    /// </summary>
    public interface IAgentManager : IDisposable
    {
        /// <summary>
        /// Gets the agent associated with the provided id.
        /// </summary>
        /// <param name="agentId">The id of the agent you would like to retrieve.</param>
        /// <returns>The agent that has the provided id.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">Occurs when you try to get an agent with an
        /// id not managed by the agent manager.</exception>
        IThrottleableAgent GetAgent(string agentId);


        /// <summary>
        /// Gracefully shutdown the agent if it is running and remove it from the manager.
        /// </summary>
        /// <param name="agentId">The id of the agent to remove from the manager.</param>
        void RemoveAgent(string agentId);


        /// <summary>
        /// Adds a new agent to the agent manager. Starts the agent if the agent manager has already been started.
        /// </summary>
        /// <param name="agentConfiguration">The configuration of the new agent.</param>
        /// <returns>The newly added agent.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">Occurs when trying to add an agent that does not not have a configuration or
        /// when trying to add an agent that is already managed by the agent manager.</exception>
        IThrottleableAgent AddAgent(AgentConfiguration agentConfiguration);


        /// <summary>
        /// Gets all of the agents being managed by the agent manager.
        /// </summary>
        /// <returns>All of the agents managed by the autostart manager.</returns>
        IEnumerable<IThrottleableAgent> GetAllAgents();


        /// <summary>
        /// Updates the agent on the next operation processing.
        /// </summary>
        /// <param name="agentId">The id of the agent to update.</param>
        /// <param name="agentConfiguration">The new configuration of the agent.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">Occurs when trying to update an agent that does not exist.</exception>
        void UpdateAgentConfiguration(string agentId, AgentConfiguration agentConfiguration);


        /// <summary>
        /// Clears the given throttle for the given agent.
        /// </summary>
        /// <param name="agentId">The id of the agent to clear the throttle for.</param>
        /// <param name="provisionedThrottleType">The throttle type to clear.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">Occurs when trying to clear a throttle on an agent that does 
        /// not exist.</exception>
        void ClearThrottle(string agentId, ProvisionedThrottleType provisionedThrottleType);


        /// <summary>
        /// Sets a throttle for the given agent.
        /// </summary>
        /// <param name="agentId">The id of the agent to set the throttle for.</param>
        /// <param name="throttleConfiguration">The throttle to set on the agent.</param>
        void SetThrottle(string agentId, ThrottleConfiguration throttleConfiguration);
    }
}
