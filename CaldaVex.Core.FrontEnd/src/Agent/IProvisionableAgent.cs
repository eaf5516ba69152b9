using System;
using System.Collections.Generic;


namespace CaldaVex.Core.FrontEnd.Agent
{
	/// <summary>
	/// An agent whose channels, metadata and logon name can be changed at run time.
	/// </summary>
	public interface IProvisionableAgent : IAgent
	{
		/// <summary>
		/// Sets the channels that the agent may send messages on and receive messages from.
		/// </summary>
		/// <param name="channels">The enumerable of channels that the agent can use.</param>
		/// <param name="callback">The optional asynchronous callback.</param>
		/// <param name="state">The optional asynchronous state.</param>
		/// <exception cref="ArgumentNullException"><paramref name="channels"/> is null.</exception>
		/// <exception cref="AgentNotActiveException">The agent is not active.</exception>
		/// <exception cref="ArgumentException">An invalid channel was included.</exception>
		/// <exception cref="ChannelRequestFailedException">The channel update request failed.</exception>
		/// <returns>An asynchronous result that references the asynchronous SetChannels operation.</returns>
		IAsyncResult BeginSetChannels(IEnumerable<Uri> channels, AsyncCallback callback, object state);

		/// <summary>
		/// Completes an asynchronous set channels operation.
		/// </summary>
		/// <param name="asyncResult">The IAsyncResult for the asynchronous operation.</param>
		void EndSetChannels(IAsyncResult asyncResult);

		/// <summary>
		/// Sets the metadata of the agent.
		/// </summary>
		/// <param name="metadata">The metadata to set.</param>
		/// <param name="callback">The optional asynchronous callback.</param>
		/// <param name="state">The optional asynchronous state.</param>
		/// <returns>An asynchronous result that references the asynchronous SetMetadata operation.</returns>
		IAsyncResult BeginSetMetadata(IDictionary<string, string> metadata, AsyncCallback callback, object state);

		/// <summary>
		/// Completes an asynchronous set metadata operation.
		/// </summary>
		/// <param name="asyncResult">The IAsyncResult for the asynchronous operation.</param>
		void EndSetMetadata(IAsyncResult asyncResult);
	
		/// <summary>
		/// Sets the agent's user account log on name.
		/// </summary>
		/// <param name="logOnName">The new account logon name.</param>
		/// <param name="callback">The optional asynchronous callback.</param>
		/// <param name="state">The optional asynchronous state.</param>
		/// <returns>An asynchronous result that references the asynchronous SetLogOnName operation.</returns>
		IAsyncResult BeginSetLogOnName(string logOnName, AsyncCallback callback, object state);

		/// <summary>
		/// Completes an asynchronous set logon name operation.
		/// </summary>
		/// <param name="asyncResult">The IAsyncResult for the asynchronous operation.</param>
		void EndSetLogOnName(IAsyncResult asyncResult);
	}
}
