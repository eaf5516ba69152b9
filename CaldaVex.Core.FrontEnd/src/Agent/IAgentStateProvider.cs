using System;
using System.Collections.Generic;

using CaldaVex.Core.Collaboration.Connectors;


namespace CaldaVex.Core.FrontEnd.Agent
{
	/// <summary>
	/// Shared agent identity and state. Setters that change LogOnName, MetaData or State raise the
	/// matching event. The AgentStateProvider implementation raises them only when the value
	/// changes, and its MetaData getter returns a copy.
	/// </summary>
	public interface IAgentStateProvider
	{
		/// <summary>
		/// Event raised when the state of the agent changes.
		/// </summary>
		event EventHandler<AgentStateChangedEventArgs> StateChanged;

		/// <summary>
		/// Event raised when the logon name of the agent changes.
		/// </summary>
		event EventHandler<LogOnNameChangedEventArgs> LogOnNameChanged;

		/// <summary>
		/// Event raised when the meta-data of the agent changes.
		/// </summary>
		event EventHandler<MetaDataChangedEventArgs> MetaDataChanged;


		/// <summary>
		/// The ID of the agent.
		/// </summary>
		string AgentId { get; }

		/// <summary>
		/// The system identifier of the agent's user.
		/// </summary>
		string ChatSystemUserId { get; set; }

		/// <summary>
		/// What things this agent supports doing.
		/// </summary>
		SupportedModalities SupportedModalities { get; }

		/// <summary>
		/// The logon name of the agent user account.
		/// </summary>
		string LogOnName { get; set; }
			
		/// <summary>
		/// The meta-data of the agent.
		/// </summary>
		IDictionary<string, string> MetaData { get; set; }

		/// <summary>
		/// The current state of the agent.
		/// </summary>
		AgentState State { get; set; }
	}
}
