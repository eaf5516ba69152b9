using System;
using System.Collections.Generic;


namespace CaldaVex.Core.FrontEnd.Agent
{
	/// <summary>
	/// Interface that defines an "agent" that's hosted on the client side.
	/// </summary>
	public interface IAgent : IDisposable
	{
		/// <summary>
		/// The identifier of the agent.
		/// </summary>
		string AgentId { get; }

		/// <summary>
		/// The state of the agent.
		/// </summary>
		AgentState State { get; }


		/// <summary>
		/// Event raised when an event is added to the event queue and available for query.
		/// </summary>
		event EventHandler<EventArgs> EventAdded;


		/// <summary>
		/// Returns the channel for the given identifier.
		/// </summary>
		/// <param name="channelId">The identifier of the channel to get.</param>
		/// <param name="callback">The optional asynchronous callback.</param>
		/// <param name="state">The optional asynchronous state.</param>
		/// <exception cref="AgentNotActiveException"/>
		/// <exception cref="InvalidChannelException"/>
		/// <returns>An IAsyncResult that references the asynchronous get channel operation.</returns>
		/// <remarks>
		/// <para>Throws AgentNotActive if the agent isn't connected.</para>
		/// <para>Throws InvalidChannel if the agent doesn't have access to the given identifier.</para>
		/// </remarks>
		IAsyncResult BeginGetChannelById(Uri channelId, AsyncCallback callback, object state);

		/// <summary>
		/// Completes an asynchronous get channel operation.  Returns the requested channel.
		/// </summary>
		/// <param name="asyncResult">The IAsyncResult for the asynchronous operation.</param>
		/// <returns>The requested channel.</returns>
		Channel EndGetChannelById(IAsyncResult asyncResult);

		/// <summary>
		/// Returns the most recent messages in the history of a channel.
		/// </summary>
		/// <param name="channelId">The identifier of the channel from which to get messages.</param>
		/// <param name="take">The maximum number of messages to return.</param>
		/// <param name="callback">The optional asynchronous callback.</param>
		/// <param name="state">The optional asynchronous state.</param>
		/// <exception cref="AgentNotActiveException"/>
		/// <exception cref="InvalidChannelException"/>
		/// <returns>An IAsyncResult that references the asynchronous get messages operation.</returns>
		/// <remarks>
		/// <para>Throws AgentNotActive if the agent isn't connected.</para>
		/// <para>Throws InvalidChannel if the agent doesn't have access to the given channel.</para>
		/// </remarks>
		IAsyncResult BeginGetChannelMessages(Uri channelId, int take, AsyncCallback callback, object state);

		/// <summary>
		/// Completes an asynchronous get messages operation.  Returns the requested messages.
		/// </summary>
		/// <param name="asyncResult">The IAsyncResult for the asynchronous operation.</param>
		/// <returns>The requested channel messages.</returns>
		IEnumerable<Message> EndGetChannelMessages(IAsyncResult asyncResult);
	
		/// <summary>
		/// Searches for channels that match the search term.
		/// </summary>
		/// <param name="searchTerm">The search term.</param>
		/// <param name="callback">The optional asynchronous callback.</param>
		/// <param name="state">The optional asynchronous state.</param>
		/// <exception cref="AgentNotActiveException"/>
		/// <exception cref="InvalidChannelException"/>
		/// <returns>An IAsyncResult that references the asynchronous search channels operation.</returns>
		/// <remarks>
		/// <para>Throws AgentNotActive if the agent isn't connected.</para>
		/// <para>Throws InvalidChannel if the agent doesn't have access to the given channel.</para>
		/// </remarks>
		IAsyncResult BeginSearchChannels(string searchTerm, AsyncCallback callback, object state);

		/// <summary>
		/// Completes an asynchronous search operation.  Returns the mapping of channel URIs to channel nicknames.
		/// </summary>
		/// <param name="asyncResult">The IAsyncResult for the asynchronous operation.</param>
		/// <returns>The mapping of channel URIs to channel nicknames for channels found in the search.</returns>
		Dictionary<Uri, string> EndSearchChannels(IAsyncResult asyncResult);

		/// <summary>
		/// Sends a message to the specified channel.
		/// </summary>
		/// <param name="channelId">The identifier of the channel to which to send the message.</param>
		/// <param name="message">The message to send.</param>
		/// <param name="callback">The optional asynchronous callback.</param>
		/// <param name="state">The optional asynchronous state.</param>
		/// <exception cref="AgentNotActiveException"/>
		/// <exception cref="InvalidChannelException"/>
		/// <returns>An IAsyncResult that references the asynchronous send message operation.</returns>
		/// <remarks>
		/// <para>Throws AgentNotActive if the agent isn't connected.</para>
		/// <para>Throws InvalidChannel if the agent doesn't have access to the given channel.</para>
		/// </remarks>
		IAsyncResult BeginSendMessage(string channelId, Message message, AsyncCallback callback, object state);

		/// <summary>
		/// Completes an asynchronous send message operation.  Returns the sent message.
		/// </summary>
		/// <param name="asyncResult">The IAsyncResult for the asynchronous operation.</param>
		/// <returns>The sent message.</returns>
		Message EndSendMessage(IAsyncResult asyncResult);

		/// <summary>
		/// Uploads a file to a channel for asynchronous storage.
		/// </summary>
		/// <param name="channelId">The identifier of the channel to which to upload the file.</param>
		/// <param name="fileName">The name of the file.</param>
		/// <param name="file">The file data stream.</param>
		/// <param name="callback">The optional asynchronous callback.</param>
		/// <param name="state">The optional asynchronous state.</param>
		/// <exception cref="AgentNotActiveException"/>
		/// <exception cref="InvalidChannelException"/>
		/// <exception cref="RequestThrottledException"/>
		/// <returns>An IAsyncResult that references the asynchronous upload file operation.</returns>
		/// <remarks>
		/// <para>Throws AgentNotActive if the agent isn't connected.</para>
		/// <para>Throws InvalidChannel if the agent doesn't have access to the given channel.</para>
		/// <para>Throws RequestThrottled if the request occurs too soon after another.</para>
		/// </remarks>
		IAsyncResult BeginUploadFile(Uri channelId, string fileName, System.IO.Stream file, AsyncCallback callback, object state);

		/// <summary>
		/// Ends an asynchronous file upload operation.
		/// </summary>
		/// <param name="asyncResult">The IAsyncResult for the asynchronous operation.</param>
		void EndUploadFile(IAsyncResult asyncResult);

		/// <summary>
		/// Updates the agent's channel state.
		/// </summary>
		/// <param name="channelId">The identifier of the channel to update.</param>
		/// <param name="channelAgentState">The new state of the agent in the given channel.</param>
		/// <param name="callback">The optional asynchronous callback.</param>
		/// <param name="state">The optional asynchronous state.</param>
		/// <exception cref="AgentNotActiveException"/>
		/// <exception cref="InvalidChannelException"/>
		/// <returns>An IAsyncResult that references the asynchronous update agent state operation.</returns>
		/// <remarks>
		/// <para>Throws AgentNotActive if the agent isn't connected.</para>
		/// <para>Throws InvalidChannel if the agent doesn't have access to the given channel.</para>
		/// </remarks>
		IAsyncResult BeginUpdateChannelAgentState(Uri channelId, ChannelAgentState channelAgentState, AsyncCallback callback, object state);

		/// <summary>
		/// Ends an asynchronous update agent state operation.
		/// </summary>
		/// <param name="asyncResult">The IAsyncResult for the asynchronous operation.</param>
		void EndUpdateChannelAgentState(IAsyncResult asyncResult);

		/// <summary>
		/// Gets the state of the specified channel.
		/// </summary>
		/// <param name="channelId">The identifier of the channel to get the state for.</param>
		/// <param name="callback">The optional asynchronous callback.</param>
		/// <param name="state">The optional asynchronous state.</param>
		/// <exception cref="AgentNotActiveException"/>
		/// <exception cref="InvalidChannelException"/>
		/// <returns>An IAsyncResult that references the asynchronous get channel state operation.</returns>
		/// <remarks>
		/// <para>Throws AgentNotActive if the agent isn't connected.</para>
		/// <para>Throws InvalidChannel if the agent doesn't have access to the given channel.</para>
		/// </remarks>
		IAsyncResult BeginGetChannelState(Uri channelId, AsyncCallback callback, object state);

		/// <summary>
		/// Ends an asynchronous get channel state operation.  Returns the state of the channel.
		/// </summary>
		/// <param name="asyncResult">The IAsyncResult for the asynchronous operation.</param>
		/// <returns>The current state of the channel.</returns>
		ChannelState EndGetChannelState(IAsyncResult asyncResult);

		/// <summary>
		/// Searches the history of channels to which the agent has been provisioned.
		/// </summary>
		/// <param name="criteria">The message history search criteria.</param>
		/// <param name="callback">The optional asynchronous callback.</param>
		/// <param name="state">The optional asynchronous state.</param>
		/// <exception cref="AgentNotActiveException"/>
		/// <exception cref="InvalidChannelException"/>
		/// <returns>An IAsyncResult that references the asynchronous search channel history operation.</returns>
		/// <remarks>
		/// <para>Throws AgentNotActive if the agent isn't connected.</para>
		/// <para>Throws InvalidChannel if the agent doesn't have access to a port for the search.</para>
		/// </remarks>
		IAsyncResult BeginSearchChannelHistory(MessageSearchCriteria criteria, AsyncCallback callback, object state);

		/// <summary>
		/// Ends an asynchronous history search operation.  Returns an array of channel-based search result sets.
		/// </summary>
		/// <param name="asyncResult">The IAsyncResult for the asynchronous operation.</param>
		/// <returns>An array of channel-based result sets.</returns>
		PostSearchResultSet[] EndSearchChannelHistory(IAsyncResult asyncResult);

		/// <summary>
		/// Receives buffered agent events, filtered by the given filtering criteria.
		/// </summary>
		/// <param name="eventFilter">The event filter to apply when querying for messages.</param>
		/// <param name="callback">The optional asynchronous callback.</param>
		/// <param name="state">The optional asynchronous state.</param>
		/// <exception cref="AgentNotActiveException"/>
		/// <returns>An IAsyncResult that references the asynchronous get events operation.</returns>
		/// <remarks>
		/// <para>Throws AgentNotActive if the agent isn't connected.</para>
		/// </remarks>
		IAsyncResult BeginGetEvents(IEventFilter eventFilter, AsyncCallback callback, object state);

		/// <summary>
		/// Ends an asynchronous event query operation.  Returns an enumerable of events.
		/// </summary>
		/// <param name="asyncResult">The IAsyncResult for the asynchronous operation.</param>
		/// <returns>The enumerable of events.</returns>
		IEnumerable<BaseSubscriptionEvent> EndGetEvents(IAsyncResult asyncResult);

		/// <summary>
		/// Begins an asynchronous operation to get all of the channels for an agent.
		/// </summary>
		/// <param name="callback">The optional asynchronous callback.</param>
		/// <param name="state">The optional asynchronous state.</param>
		/// <exception cref="AgentNotActiveException"/>
		/// <returns>An IAsyncResult that references the asynchronous operation.</returns>
		/// <remarks>
		/// <para>Throws AgentNotActive if the agent isn't connected.</para>
		/// </remarks>
		IAsyncResult BeginGetChannels(AsyncCallback callback, object state);

		/// <summary>
		/// Ends an asynchronous get channels operation.  Returns an enumerable of Channel instances 
		/// that describe the agent's channels.
		/// </summary>
		/// <param name="asyncResult">The IAsyncResult for the asynchronous operation.</param>
		/// <returns>The current channels of the agent.</returns>
		IEnumerable<Channel> EndGetChannels(IAsyncResult asyncResult);

		/// <summary>
		/// Returns the metadata for an agent.
		/// </summary>
		/// <returns>The agent metadata.</returns>
		IDictionary<string, string> GetMetaData();

		/// <summary>
		/// Synchronously returns the current buffered agent events, filtered by the given filtering criteria.
		/// </summary>
		/// <param name="eventFilter">The event filter to apply when querying for messages.</param>
		/// <exception cref="AgentNotActiveException"/>
		/// <returns>The enumerable of events.</returns>
		/// <remarks>
		/// <para>Throws AgentNotActive if the agent isn't connected.</para>
		/// </remarks>
		IEnumerable<BaseSubscriptionEvent> GetEvents(IEventFilter eventFilter);

		/// <summary>
		/// Returns the current provisioning of the given channels.
		/// </summary>
		/// <param name="channels">The channels to retrieve the provisioned states of.</param>
		/// <param name="callback">The optional asynchronous callback.</param>
		/// <param name="state">The optional asynchronous state.</param>
		/// <exception cref="ArgumentNullException"><paramref name="channels"/> is null.</exception>
		/// <exception cref="InvalidChannelException">The agent is not active, has no channels or does not have access to one or more of the given channels.</exception>
		/// <exception cref="ChannelRequestFailedException">The request to retrieve provisioned channel states failed.</exception>
		/// <returns>An IAsyncResult that references the asynchronous get channel provisioned states operation.</returns>
		IAsyncResult BeginGetChannelProvisionedStates(IEnumerable<Uri> channels, AsyncCallback callback, object state);

		/// <summary>
		/// Ends an asynchronous get channel provisioned states operation.  Returns a dictionary of 
		/// channel URIs to provisioned states.
		/// </summary>
		/// <param name="asyncResult">The IAsyncResult for the asynchronous operation.</param>
		/// <returns>The dictionary of channel URIs to provisioned states.</returns>
		IDictionary<Uri, ChannelProvisionedState> EndGetChannelProvisionedStates(IAsyncResult asyncResult);
	}
}
