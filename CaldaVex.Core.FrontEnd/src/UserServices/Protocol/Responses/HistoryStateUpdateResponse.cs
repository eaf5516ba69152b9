/*
 * Persistent response that carries a chat ID, a history length and a
 * ConversationMessagesHistoryState. Only the chat ID is checked for null.
 */
using System;
using System.Runtime.Serialization;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses
{
	[Serializable]
	[DataContract(Namespace = DataContractNamespace.Response)]
	public sealed class HistoryStateUpdateResponse : IPersistentResponse
	{
		#region Properties
		[DataMember]
		public string ChatId { get; }
		[DataMember]
		public int HistoryLength { get; }
		[DataMember]
		public ConversationMessagesHistoryState ConversationMessagesHistoryState { get; }
		#endregion

		#region Constructors
		public HistoryStateUpdateResponse(string chatId, int historyLength, ConversationMessagesHistoryState conversationMessagesHistoryState)
		{
			AssertionHelper.NotNull(chatId, "chatId");

			ChatId = chatId;
			// HistoryLength is stored as passed, and no range check is applied, so zero or
			// negative values are kept.
			HistoryLength = historyLength;
			// The history state is not checked, so null is stored as given.
			ConversationMessagesHistoryState = conversationMessagesHistoryState;
		}
		#endregion
	}
}
