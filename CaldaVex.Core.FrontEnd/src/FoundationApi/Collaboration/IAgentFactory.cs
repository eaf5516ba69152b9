using CaldaVex.Core.FrontEnd.Agent;
using CaldaVex.Core.FrontEnd.FoundationApi.Model;
using System;

namespace CaldaVex.Core.FrontEnd.FoundationApi.Collaboration
{
    /// <summary>
    /// Creates collaboration agents from foundation configuration.
    /// </summary>
    public interface IAgentFactory
    {
        /// <summary>
        /// Creates a collaboration agent from the given configuration.
        /// </summary>
        /// <param name="agentConfiguration">The configuration to use to create the agent.</param>
        /// <param name="defaultOperationTimeout">The timeout for all operations other than those specifiically listed below.</param>
        /// <param name="getEventsOperationTimeout">The timeout for the get events operation.</param>
        /// <param name="logOnTimeout">The timeout for the log on operation.</param>
        IThrottleableAgent CreateAgent(AgentConfiguration agentConfiguration, TimeSpan defaultOperationTimeout, TimeSpan getEventsOperationTimeout, TimeSpan logOnTimeout);
    }
}
