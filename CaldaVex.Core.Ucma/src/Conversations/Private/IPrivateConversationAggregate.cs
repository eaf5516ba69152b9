using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;

namespace CaldaVex.Core.Ucma.Conversations.Private
{
	/// <summary>
	/// One aggregate per remote participant, holding all of that person's conversations and calls
	/// together, so chat, file transfer and audio calls share one lifetime and are released when it
	/// is disposed.
	/// </summary>
	internal interface IPrivateConversationAggregate : IDisposable
	{
		/// <summary>
		/// Raised when an incoming chat request changes state, so the caller can show or withdraw
		/// the prompt to accept or decline it.
		/// </summary>
		event EventHandler<IncomingChatStateChangedEventArgs> IncomingChatStateChanged;
		/// <summary>
		/// Raised when the remote participant starts or stops composing, as reported on any of the
		/// aggregate's IM calls.
		/// </summary>
		event EventHandler<ComposingStateChangedEventArgs> RemoteComposingStateChanged;
		/// <summary>
		/// Raised for each message received from the remote participant on any conversation held by
		/// this aggregate.
		/// </summary>
		event EventHandler<MessageReceivedEventArgs> MessageReceived;
		/// <summary>
		/// Raised when the remote side asks to move a private chat into a multiparty chat;
		/// TakeConversationToEscalate then hands over the conversation concerned.
		/// </summary>
		event EventHandler<MultipartyChatEscalationRequestedEventArgs> MultipartyChatEscalationRequested;
		/// <summary>
		/// Raised when the remote participant places an audio call; the call ID carried here is the
		/// one later passed to AcceptCallAsync, RejectCall or EndCall.
		/// </summary>
		event EventHandler<IncomingCallReceivedEventArgs> IncomingCallReceived;
		/// <summary>
		/// Raised when an audio call ends, whether it was ended locally or remotely.
		/// </summary>
		event EventHandler<CallEndedEventArgs> CallEnded;
		/// <summary>
		/// Raised when the remote side answers an outgoing call offer.
		/// </summary>
		event EventHandler<CallAnswerReceivedEventArgs> CallAnswerReceived;
		/// <summary>
		/// Raised when the remote side sends a call offer, including one that renegotiates a call
		/// already in progress.
		/// </summary>
		event EventHandler<CallOfferReceivedEventArgs> CallOfferReceived;

		/// <summary>
		/// Gets the raw SIP address of the remote participant in the conversation.
		/// </summary>
		string RemoteUserId { get; }

		/// <summary>
		/// Accepts an incoming chat request, causing the conversation to enter the
		///  <see cref="ConversationState.Established"/> state.
		/// </summary>
		/// <param name="privateChatRequestId">The ID of the chat request to accept.</param>
		Task AcceptChatRequestAsync(PrivateChatRequestId privateChatRequestId);

		/// <summary>
		/// Accepts an incoming file transfer call request.
		/// </summary>
		/// <param name="fileTransferCall">The file transfer call to accept.</param>
		Task AcceptFileTransferCallAsync(IManagedFileTransferCall fileTransferCall);

		/// <summary>
		/// Takes responsibility for an incoming call.
		/// </summary>
		/// <param name="instantMessagingCall">The IM call that has been received</param>
		/// <param name="message">The simple formatted message associated with the initial invite to include this IM call's corresponding conversation</param>
		/// <param name="remoteUserDisplayName">The display name of the remote participant</param>
		/// <remarks>
		/// The initial message is used to create a conversation when this request is received after the corresponding
		///  chat request. Madcap receives incoming IMs in two flavours:
		/// 
		///  * When escalating from multiparty chat to private chat, a simple HTML-formatted chat message is received which
		///     includes all participants in the escalated conversation.
		///  * When a new private chat is created, a simple message of the format "xyz@abc.def has invited you to talk" is received.
		///
		/// In both situions, when is most recent incoming message is received and an active call exists, conversations that
		/// triggered the escalation request are closed and this conversation is escalated to a multiparty conversation.
		/// </remarks>
		void AddIncomingCall(IWrappedInstantMessagingCall instantMessagingCall, string message,
			string remoteUserDisplayName);

		/// <summary>
		/// Takes responsibility for an incoming file transfer call.
		/// </summary>
		/// <param name="fileTransferCall">The file transfer call that has been received.</param>
		void AddIncomingFileTransferCall(IManagedFileTransferCall fileTransferCall);
		
		/// <summary>
		/// Takes responsibility for an incoming audio call.
		/// </summary>
		/// <param name="callId">The id of the call.</param>
		/// <param name="audioCall">The audio call that has been received.</param>
		/// <param name="remoteUserDisplayName">The display name of the remote participant</param>
		void AddIncomingAudioCall(string callId, IWrappedAudioCall audioCall, string remoteUserDisplayName);

		/// <summary>
		/// Closes all all calls that are visible on the conversation level including other conversations in the same aggregate.
		/// </summary>
		void CloseAllNonIncomingInstantMessagingCalls();
		
		/// <summary>
		/// Closes all IM calls that are visible on the conversation level including other conversations in the same aggregate.
		/// </summary>
		void CloseAllInstantMessagingCalls();

		/// <summary>
		/// Ends all established audio calls and returns once all calls have been terminated.
		/// </summary>
		Task EndAllAudioCallsAsync();

		/// <summary>
		/// Rejects an incoming chat request, closing the chat room session and any resources
		/// associated with it.
		/// </summary>
		/// <param name="privateChatRequestId">The ID of the chat request to decline.</param>
		void DeclineChatRequest(PrivateChatRequestId privateChatRequestId);

		/// <summary>
		/// Gets the specified number of entries in the chat history for the conversation.
		/// </summary>
		/// <param name="lines">The number of lines to return.</param>
		Task<IEnumerable<IMessage>> GetRecentConversationHistoryAsync(int lines);

		/// <summary>
		/// Sends a message to the remote participant indicating the local participant is composing a message.
		/// </summary>
		void NotifyComposing();

		/// <summary>
		/// Notifies the remote participant that the local participant is not composing a message.
		/// </summary>
		void NotifyNotComposing();

		/// <summary>
		/// Notifies the remote participant that the local participant is reading a message.
		/// </summary>
		void NotifyRead();

		/// <summary>
		/// Takes the conversation identified by the escalation request conversation ID.
		/// </summary>
		/// <returns>The conversation flagged for escalation.</returns>
		IConversation TakeConversationToEscalate();

		/// <summary>
		/// Sends a message to the remote participant.
		/// </summary>
		/// <param name="messageContent">The content of the message to send.</param>
		/// <returns>An object that represents the outgoing message.</returns>
		Task<IMessage> SendMessageAsync(IMessageContent messageContent);

		/// <summary>
		/// Downloads the file with the specified identifier.
		/// </summary>
		/// <param name="fileId">The file identifier.</param>
		/// <param name="fileName">The name of the file which is used when saving the file.</param>
		/// <returns>A file transfer response containing results of a file transfer operation.</returns>
		Task<FileTransferResponse> DownloadFileAsync(string fileId, string fileName);

		/// <summary>
		/// Uploads the file to remote participant.
		/// </summary>
		/// <param name="fileName">Name of the file.</param>
		/// <param name="content">The file content.</param>
		/// <returns>A file transfer response containing results of a file transfer operation.</returns>
		Task<FileTransferResponse> UploadFileAsync(string fileName, Stream content);

		/// <summary>
		/// Starts an audio call with this participant and a particular call id (for a new outgoing call).
		/// </summary>
		/// <param name="callId">The id of the call.</param>
		/// <param name="initialOffer">The SDP of the call initiator, in case of an outgoing call.</param>      
		Task StartCallAsync(string callId, string initialOffer);

		/// <summary>
		/// Ends the call.
		/// </summary>
		/// <param name="callId">The id of the call.</param>
		void EndCall(string callId);

		/// <summary>
		/// Renegotiates an audio call with this participant.
		/// </summary>
		/// <param name="callId">The id of the call.</param>
		/// <param name="initialOffer">The SDP of the call initiator, in case of an outgoing call.</param>
		Task RenegotiateCallAsync(string callId, string initialOffer);

		/// <summary>
		/// Sends a call answer.
		/// </summary>
		/// <param name="callId">The id of the call.</param>
		/// <param name="answer">The SDP of the callee.</param>
		Task SendCallAnswerAsync(string callId, string answer);

		/// <summary>
		/// Accepts an incoming call.
		/// </summary>
		/// <param name="callId">The id of the call.</param>
		Task AcceptCallAsync(string callId);

		/// <summary>
		/// Rejects an incoming call.
		/// </summary>
		/// <param name="callId">The id of the call.</param>
		void RejectCall(string callId);
	}
}
