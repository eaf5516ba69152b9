using System;
using System.Collections.Generic;

using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Collaboration.Connectors;


namespace CaldaVex.Core.FrontEnd.Agent
{
	/// <summary>
	/// Holds agent identity and mutable state. Each setter raises its change event only when the
	/// value actually changes.
	/// </summary>
	public sealed class AgentStateProvider : IAgentStateProvider
	{
		/// <summary>
		/// The fields are volatile so readers on other threads see the latest value. The old/new
		/// swap in the setters is not atomic, though, so two concurrent setters can report
		/// overlapping old values.
		/// </summary>
		private volatile AgentState state;
		private volatile string logOnName;
		private volatile IDictionary<string, string> metaData;


		public AgentStateProvider(string agentId, string logOnName, IDictionary<string, string> metaData, SupportedModalities supportedModalities)
		{
			AgentAssertionHelper.ValidModalities(supportedModalities);

			AgentId = agentId;
			this.logOnName = logOnName;
			this.metaData = metaData;
			SupportedModalities = supportedModalities;
		}


		/// <summary>
		/// Event raised when the state of the agent changes.
		/// </summary>
		public event EventHandler<AgentStateChangedEventArgs> StateChanged;

		/// <summary>
		/// Event raised when the logon name of the agent changes.
		/// </summary>
		public event EventHandler<LogOnNameChangedEventArgs> LogOnNameChanged;

		/// <summary>
		/// Event raised when the meta-data of the agent changes.
		/// </summary>
		public event EventHandler<MetaDataChangedEventArgs> MetaDataChanged;


		/// <summary>
		/// The ID of the agent.
		/// </summary>
		public string AgentId { get; private set; }

		/// <summary>
		/// The system identifier of the agent's user.
		/// </summary>
		public string ChatSystemUserId { get; set; }

		/// <summary>
		/// What things this agent supports doing.
		/// </summary>
		public SupportedModalities SupportedModalities { get; private set; }

		/// <summary>
		/// The logon name of the agent user account.
		/// </summary>
		public string LogOnName
		{
			get { return logOnName; }
			set
			{
				if (string.Equals(value, logOnName, StringComparison.Ordinal))
				{
					return;
				}

				string oldLogOnName = logOnName;
				logOnName = value;

				EventUtilities.SafeRaise(this, ref LogOnNameChanged, new LogOnNameChangedEventArgs(logOnName, oldLogOnName));
			}
		}
			
		/// <summary>
		/// The meta-data of the agent.
		/// </summary>
		public IDictionary<string, string> MetaData
		{
			// Returns a copy, so callers cannot change the stored metadata through the returned
			// dictionary.
			get { return new Dictionary<string, string>(metaData); }
			set
			{
				// This is reference equality, so a different dictionary with the same contents
				// still raises the event. A null value throws here.
				if (value.Equals(metaData))
				{
					return;
				}

				IDictionary<string, string> oldMetaData = metaData;
				metaData = value;

				EventUtilities.SafeRaise(this, ref MetaDataChanged, new MetaDataChangedEventArgs(metaData, oldMetaData));
			}
		}

		/// <summary>
		/// The state of the agent.
		/// </summary>
		public AgentState State
		{
			get { return state; }
			set
			{
				if (value == state)
				{
					return;
				}

				AgentState oldState = state;
				state = value;

				EventUtilities.SafeRaise(this, ref StateChanged, new AgentStateChangedEventArgs(state, oldState));
			}
		}
	}
}
