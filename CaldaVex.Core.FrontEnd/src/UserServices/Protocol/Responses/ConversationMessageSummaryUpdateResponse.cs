/*
 * Persistent response that pairs a chat ID with a conversation message summary update. Both are
 * stored without checks in get-only properties.
 */
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;
using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses
{
	[Serializable]
	[DataContract(Namespace = "http://schemas.chatvendor.example/mobile/v2/response")]
	public sealed class ConversationMessageSummaryUpdateResponse : IPersistentResponse
	{
		#region Properties
		[DataMember]
		public string ChatId { get; }
		/// <summary>
		/// The serialized member is named Update, not after the constructor parameter
		/// conversationMessageSummaryUpdate.
		/// </summary>
		[DataMember]
		public ConversationMessageSummaryUpdate Update { get; }
		#endregion

		#region Constructors
		public ConversationMessageSummaryUpdateResponse(string chatId, ConversationMessageSummaryUpdate conversationMessageSummaryUpdate)
		{
			ChatId = chatId;
			Update = conversationMessageSummaryUpdate;
		}
		#endregion
	}
}
