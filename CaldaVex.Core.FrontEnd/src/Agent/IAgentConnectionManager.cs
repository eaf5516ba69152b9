using System;

using CaldaVex.Core.FrontEnd.Compatibility.Connectors;
using CaldaVex.Core.FrontEnd.Compatibility.Connectors.Throttling;


namespace CaldaVex.Core.FrontEnd.Agent
{
	/// <summary>
	/// Owns the throttled connector and the router that delivers chat events for one agent.
	/// </summary>
	interface IAgentConnectionManager : IDisposable
	{
		IThrottlingConnector Connector { get; }


		IChatEventRouter ChatEventRouter { get; }
		
		/// <summary>
		/// Starts the connection to the system.
		/// </summary>
		void Start();
	}
}
