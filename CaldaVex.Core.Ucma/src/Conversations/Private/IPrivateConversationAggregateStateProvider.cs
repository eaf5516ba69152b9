using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using System;
using System.Collections.Generic;

namespace CaldaVex.Core.Ucma.Conversations.Private
{
	/// <summary>
	/// Holds the conversation and call state of a single aggregate. The aggregate drives it, and
	/// its events report changes to that state back to the aggregate.
	/// </summary>
	internal interface IPrivateConversationAggregateStateProvider
	{
		/// <summary>
		/// Raised when an incoming or newly created call is attached to one of this participant's
		/// conversations.
		/// </summary>
		event EventHandler<PrivateConversationCallAddedEventArgs> CallAdded;
		/// <summary>
		/// Raised when a conversation is created for this remote participant.
		/// </summary>
		event EventHandler<PrivateConversationAddedEventArgs> ConversationAdded;
		/// <summary>
		/// Raised when a conversation is removed, which can happen after its call ends or during
		/// FlushCallsAndDispose.
		/// </summary>
		event EventHandler<PrivateConversationRemovedEventArgs> ConversationRemoved;
		/// <summary>
		/// Raised from HandleRemoteComposingStateChanged once the conversation the call belongs to
		/// has been found.
		/// </summary>
		event EventHandler<ComposingStateChangedEventArgs> ComposingStateChanged;
		/// <summary>
		/// Raised when an incoming chat request is added, accepted, declined or purged.
		/// </summary>
		event EventHandler<IncomingChatStateChangedEventArgs> IncomingChatStateChanged;
		/// <summary>
		/// Raised from HandleMessageReceived once the message has been matched to the conversation
		/// its call belongs to.
		/// </summary>
		event EventHandler<MessageReceivedEventArgs> MessageReceived;

		/// <summary>
		/// Gets the raw SIP address of the remote participant.
		/// </summary>
		string RemoteUserId { get; }

		/// <summary>
		/// Creates a non-incoming call instance from the specified local endpoint.
		/// </summary>
		/// <param name="localEndpoint">
		/// The local endpoint from which to create the call.
		/// </param>
		/// <returns>
		/// A new call instance.
		/// </returns>
		IWrappedInstantMessagingCall CreateNewCall(IWrappedLocalEndpoint localEndpoint);

		/// <summary>
		/// Creates a non-incoming file transfer call instance from the specified local endpoint.
		/// </summary>
		/// <param name="localEndpoint">
		/// The local endpoint from which to create the call.
		/// </param>
		/// <returns>
		/// A new call instance.
		/// </returns>
		IManagedFileTransferCall CreateNewFileTransferCall(IWrappedLocalEndpoint localEndpoint);

		/// <summary>
		/// Creates a audio call instance from the specified local endpoint.
		/// </summary>
		/// <param name="callId">The id of the call.</param>
		/// <param name="localEndpoint">
		/// The local endpoint from which to create the call.
		/// </param>
		/// <returns>
		/// A new call instance.
		/// </returns>
		IRelayingAudioCall CreateNewAudioCall(String callId, IWrappedLocalEndpoint localEndpoint);

		/// <summary>
		/// Gets the audio call with the specified id.
		/// </summary>
		/// <param name="callId">The id of the call.</param>
		/// <returns>The audio call with the specified id.</returns>
		IRelayingAudioCall GetCall(string callId);

		/// <summary>
		/// Adds the specified instant messaging call for which to create incoming call
		///  instances for each conversation with for the specified remote participant.
		/// </summary>
		/// <param name="fileTransferCall">
		/// The file transfer call from which to create incoming call instances.
		/// </param>
		/// <param name="incomingChatMetadata">The metadata for the incoming chats.</param>
		/// <returns>True, if call has been processed; otherwise, false.</returns>
		bool AddIncomingCall(IManagedFileTransferCall fileTransferCall, IEnumerable<IIncomingChatMetadata> incomingChatMetadata);
		
		/// <summary>
		/// Takes responsibility for an incoming call.
		/// </summary>
		/// <param name="call">The call to take responsibility for.</param>
		/// <param name="incomingChatMetadata">The metadata for the incoming chats.</param>
		/// <param name="immediatelyAutoAccepting">Should this new call shortcut to an automatic Accepted state</param>
		void AddIncomingCall(IWrappedCall call, IEnumerable<IIncomingChatMetadata> incomingChatMetadata, bool immediatelyAutoAccepting);

		/// <summary>
		/// Takes responsibility for an incoming audio call.
		/// </summary>
		/// <param name="callId">The id of the call.</param>
		/// <param name="call">The call to take responsibility for.</param>
		/// <param name="incomingChatMetadata">The metadata for the incoming chats.</param>
		void AddIncomingCall(string callId, IWrappedAudioCall call, IEnumerable<IIncomingChatMetadata> incomingChatMetadata);

		/// <summary>
		/// Gets the conversations for accepting for the given private chat request identifier.
		/// </summary>
		/// <param name="privateChatRequestId">The private chat request identifier.</param>
		IEnumerable<IConversation> GetConversationsForAccepting(PrivateChatRequestId privateChatRequestId);

		/// <summary>
		/// Gets the conversation for auto-accepting for the given instant messaging call.
		/// </summary>
		/// <param name="instantMessagingCall">The instant messaging call.</param>
		IConversation GetConversationForAutoAccepting(IWrappedInstantMessagingCall instantMessagingCall);

		/// <summary>
		/// Purges and returns the incoming calls for declining the given private chat request.
		/// </summary>
		/// <param name="privateChatRequestId">The private chat request identifier.</param>
		/// <returns>The purged incoming calls.</returns>
		IEnumerable<IWrappedCall> PurgeIncomingCallsForDeclining(PrivateChatRequestId privateChatRequestId);

		/// <summary>
		/// Gets all existing calls.
		/// </summary>
		IEnumerable<IWrappedInstantMessagingCall> GetAllInstantMessagingCalls();

		/// <summary>
		/// Gets all existing calls with media flow.
		/// </summary>
		IEnumerable<IWrappedInstantMessagingCall> GetAllInstantMessagingCallsWithFlow();

		/// <summary>
		/// Gets all existing calls except incoming calls.
		/// </summary>
		IEnumerable<IWrappedInstantMessagingCall> GetAllNonIncomingInstantMessagingCalls();

		/// <summary>
		/// Gets all existing calls that are visible on the conversation level.
		/// </summary>
		IEnumerable<IWrappedCall> GetAllAudioCalls();

		/// <summary>
		/// Removes the conversation flagged for escalation.
		/// </summary>
		/// <returns>
		/// The conversation flagged for escalation or <see langword="null"/>, if there is currently
		/// no conversation flagged for escalation.
		/// </returns>
		IConversation RemoveConversationToEscalate();

		/// <summary>
		/// Gets the most recent conversation for initiating messages from outside the Madcap environment,
		/// such as over email or XMPP presence, because instant messaging directed to a remote party are
		/// delivered via conversations specific to each participant.
		/// </summary>
		/// <remarks>
		/// The conversation returned is the most recent conversation with respect to incoming instant
		/// message arrival time. Outgoing instant messages are not currently considered in this concept
		/// of recency, meaning messages sent from Madcap can be insidiously swallowed.
		/// </remarks>
		/// <returns>
		/// The most recent conversation for the remote participant or <see langword="null"/> if no
		/// conversation currently exists.
		/// </returns>
		IConversation GetMostRecentConversationForInstantMessaging();

		/// <summary>
		/// Handles the message received event.
		/// </summary>
		/// <param name="instantMessagingCall">The instant messaging call upon which the event was received.</param>
		/// <param name="messageContent">Content of the message.</param>
		void HandleMessageReceived(IWrappedInstantMessagingCall instantMessagingCall, IMessageContent messageContent);

		/// <summary>
		/// Closes all instant chat sessions and their associated resources, stripping all
		/// conversations and returning all call instances.
		/// </summary>
		/// <remarks>
		/// A chat may not be reestablished after this method is called, but creation of new
		/// chats with the remote participant will be possible once the returned instant
		/// messaging call instances have been terminated and disposed.
		/// </remarks>
		/// <returns>
		/// A collection of instant messaging call instances that were receiving media
		/// from participants in the chat.
		/// </returns>
		IEnumerable<IWrappedCall> FlushCallsAndDispose();

		/// <summary>
		/// Handles the remote composing state changed event associated with a
		/// specific call instance, causing the participant associated with conversation
		/// on which the call terminated to have their composing state updated in the
		///  conversation aggregate.
		/// </summary>
		/// <param name="instantMessagingCall">The call received inbound that called the composing state to change.</param>
		/// <param name="isComposing">A flag reflecting the remote participant's chat state.</param>
		void HandleRemoteComposingStateChanged(IWrappedInstantMessagingCall instantMessagingCall, bool isComposing);

		/// <summary>
		/// Handles the call terminated event, causing the participant associated with
		/// the conversation on which the call terminated to have their presence updated
		/// in the conversation aggregate.
		/// </summary>
		/// <param name="call">The call that has recently terminated.</param>
		void HandleCallTerminated(IWrappedCall call);

		/// <summary>
		/// Handles the conversation escalated event.
		/// </summary>
		/// <param name="wrappedConversation">The conversation that has just escalated.</param>
		void HandleConversationEscalated(IWrappedConversation wrappedConversation);
	}
}
