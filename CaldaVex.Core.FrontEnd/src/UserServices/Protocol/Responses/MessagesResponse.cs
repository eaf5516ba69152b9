/*
 * Persistent response that pairs a chat ID with a sequence of messages. Both are stored without
 * checks in get-only properties set by the constructor.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses
{
	[Serializable]
	[DataContract(Namespace = DataContractNamespace.Response)]
	public sealed class MessagesResponse : IPersistentResponse
	{
		#region Properties
		[DataMember]
		public string ChatId { get; }
		[DataMember]
		public IEnumerable<Message> Messages { get; }
		#endregion

		#region Constructors
		public MessagesResponse(string chatId, IEnumerable<Message> messages)
		{
			ChatId = chatId;
			// The enumerable reference is kept without a copy and is enumerated only when
			// serialized.
			Messages = messages;
		}
		#endregion
	}
}
