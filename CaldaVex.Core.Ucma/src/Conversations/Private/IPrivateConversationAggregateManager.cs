using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.Ucma.Conversations.Private
{
	/// <summary>
	/// Keeps one aggregate per remote user and routes each call to it by remote user ID, or by call
	/// ID plus chat ID for audio calls.
	/// </summary>
	internal interface IPrivateConversationAggregateManager : IDisposable
	{
		/// <summary>
		/// Gathers MessageReceived from every aggregate it manages into a single event.
		/// </summary>
		event EventHandler<MessageReceivedEventArgs> MessageReceived;
		/// <summary>
		/// Gathers incoming chat state changes from every managed aggregate.
		/// </summary>
		event EventHandler<IncomingChatStateChangedEventArgs> IncomingChatStateChanged;
		/// <summary>
		/// Gathers remote composing state changes from every managed aggregate.
		/// </summary>
		event EventHandler<ComposingStateChangedEventArgs> ComposingStateChanged;
		/// <summary>
		/// Gathers escalation requests from every managed aggregate; answer one with
		/// TakeConversationToEscalate, which throws EscalationException when the request no longer
		/// exists.
		/// </summary>
		event EventHandler<MultipartyChatEscalationRequestedEventArgs> MultipartyChatEscalationRequested;
		/// <summary>
		/// Gathers incoming audio calls from every managed aggregate; replies are addressed by call
		/// ID and chat ID.
		/// </summary>
		event EventHandler<IncomingCallReceivedEventArgs> IncomingCallReceived;
		/// <summary>
		/// Gathers call-ended notifications from every managed aggregate.
		/// </summary>
		event EventHandler<CallEndedEventArgs> CallEnded;
		/// <summary>
		/// Gathers call answers from every managed aggregate.
		/// </summary>
		event EventHandler<CallAnswerReceivedEventArgs> CallAnswerReceived;
		/// <summary>
		/// Gathers call offers, including renegotiation offers, from every managed aggregate.
		/// </summary>
		event EventHandler<CallOfferReceivedEventArgs> CallOfferReceived;

		/// <summary>
		/// Accepts a private chat corresponding to the specified request ID.
		/// </summary>
		/// <param name="requestId">The request associated with the chat to be accepted.</param>
		/// <remarks>
		/// If the chat has already been rejected or accepted, this
		/// method will have no effect.
		/// </remarks>
		/// <returns>The task represent the chat acceptance.</returns>
		Task AcceptChatRequestAsync(IRequestId requestId);

		/// <summary>
		/// Closes the chat with the specified remote user.
		/// </summary>
		/// <param name="remoteUserId">The remote user identifier.</param>
		void CloseChat(string remoteUserId);

		/// <summary>
		/// Sets the value indicating whether all calls (incoming and outgoing) should be declined.
		/// </summary>
		/// <param name="declineIncomingInstantMessagingCalls">if set to <c>true</c> decline all calls.</param>
		void SetDeclineIncomingInstantMessagingCalls(bool declineIncomingInstantMessagingCalls);
		
		/// <summary>
		/// Closes all existing calls that are associated with conversations.
		/// </summary>
		/// <param name="includeIncomingCalls">if set to <c>true</c> incoming calls are closed as well.</param>
		void CloseAllExistingCalls(bool includeIncomingCalls);

		/// <summary>
		/// Closes all chats.
		/// </summary>
		void CloseAllChats();

		/// <summary>
		/// Declines an incoming private chat corresponding to the specified
		/// request ID.
		/// </summary>
		/// <param name="requestId">The request associated with the chat to be declined.</param>
		/// <remarks>
		/// If the chat has already been rejected or accepted, this
		/// method will have no effect.
		/// This method will terminate all IM dialogs and conversations associated
		/// with the incoming request.
		/// </remarks>
		/// <returns>The task represent the chat decline.</returns>
		Task DeclineChatRequestAsync(IRequestId requestId);

		/// <summary>
		/// Downloads a file using the specified file ID.
		/// </summary>
		/// <param name="remoteUserId">The remote user identifier.</param>
		/// <param name="fileId">The file ID.</param>
		/// <returns>
		/// A file transfer response containing the downloaded file.
		/// </returns>
		Task<FileTransferResponse> DownloadFileAsync(string remoteUserId, IFileId fileId);

		/// <summary>
		/// Gets chat history for the conversation.
		/// </summary>
		/// <param name="remoteUserId">The remote user identifier.</param>
		/// <param name="messageCount">The number of message to get from history.</param>
		Task<IEnumerable<IMessage>> GetRecentConversationHistoryAsync(string remoteUserId, int messageCount);

		/// <summary>
		/// Notifies the remote user when the local user is composing a message.
		/// </summary>
		/// <param name="remoteUserId">The remote user identifier.</param>
		void NotifyComposing(string remoteUserId);

		/// <summary>
		/// Notifies the remote user that the local user is not composing a message.
		/// </summary>
		/// <param name="remoteUserId">The remote user identifier.</param>
		void NotifyNotComposing(string remoteUserId);

		/// <summary>
		/// Notifies the remote user that the local user has read a message.
		/// </summary>
		/// <param name="remoteUserId">The remote user identifier.</param>
		void NotifyRead(string remoteUserId);

		/// <summary>
		/// Opens a chat with the specified remote user.
		/// </summary>
		/// <param name="remoteUserId">The remote user identifier.</param>
		void OpenChat(string remoteUserId);

		/// <summary>
		/// Sends a message to the remote user.
		/// </summary>
		/// <param name="remoteUserId">The remote user identifier.</param>
		/// <param name="message">The message to be sent.</param>
		Task<IMessage> SendMessageAsync(string remoteUserId, IMessageContent message);

		/// <summary>
		/// Takes the conversation that has just escalated.
		/// </summary>
		/// <param name="privateChatId">The private chat ID.</param>
		/// <returns>
		/// The just-escalated conversation.
		/// </returns>
		/// <exception cref="EscalationException">
		/// The escalation request is invalid or no longer exists.
		/// </exception>
		IConversation TakeConversationToEscalate(string privateChatId);

		/// <summary>
		/// Uploads the file using the specified file name and content.
		/// </summary>
		/// <param name="remoteUserId">The remote user identifier.</param>
		/// <param name="fileName">Name of the file.</param>
		/// <param name="content">The content.</param>
		Task<FileTransferResponse> UploadFileAsync(string remoteUserId, string fileName, Stream content);

		/// <summary>
		/// Creates a unique call ID.
		/// </summary>
		/// <returns>the call id</returns>
		string CreateCallId();

		/// <summary>
		/// Creates a conversation for an outgoing audio call to the called user.
		/// </summary>
		/// <param name="callId">The call id.</param>
		/// <param name="chatId">The chat's unique identifier.</param>
		/// <param name="initialOffer">The optional SDP with the call initiator's -usually offer.</param>
		/// <returns>The promise representing the completion of call creation.</returns>
		Task StartCallAsync(string callId, string chatId, string initialOffer);

		/// <summary>
		/// Ends the call.
		/// </summary>
		/// <param name="callId">The call id.</param>
		/// <param name="chatId">The chat's unique identifier.</param>
		void EndCall(string callId, string chatId);

		/// <summary>
		/// Renegotiates the call.
		/// </summary>
		/// <param name="callId">The call id.</param>
		/// <param name="chatId">The chat's unique identifier.</param>
		/// <param name="initialOffer">The SDP offer.</param>
		Task RenegotiateCallAsync(string callId, string chatId, string initialOffer);

		/// <summary>
		/// Sends the call answer.
		/// </summary>
		/// <param name="callId">The call id.</param>
		/// <param name="chatId">The chat's unique identifier.</param>
		/// <param name="answer">The SDP anwser.</param>
		Task SendCallAnswerAsync(string callId, string chatId, string answer);

		/// <summary>
		/// Accepts the call.
		/// </summary>
		/// <param name="callId">The call id.</param>
		/// <param name="chatId">The chat's unique identifier.</param>
		Task AcceptCallAsync(string callId, string chatId);

		/// <summary>
		/// Rejects the call.
		/// </summary>
		/// <param name="callId">The call id.</param>
		/// <param name="chatId">The chat's unique identifier.</param>
		void RejectCall(string callId, string chatId);
	}
}
