/*
 * Persistent response that describes a private chat. It carries the chat's ID and name, the global
 * unread count, the chat state, an incoming message's snippet and timestamp, and notification
 * metadata. Each value is stored unchecked in a get-only property, so the object cannot be changed
 * after construction.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses
{
	[Serializable]
	[DataContract(Namespace = DataContractNamespace.Response)]
	public sealed class PrivateChatStateUpdateResponse : IPersistentResponse
	{
		#region Properties
		[DataMember]
		public string ChatId { get; }
		[DataMember]
		public string ChatName { get; }
		[DataMember]
		public int GlobalUnreadCount { get; }
		[DataMember]
		public PrivateChatState State { get; }
		[DataMember]
		public string IncomingMessageSnippet { get; }
		/// <summary>
		/// A long copied unchanged from the constructor; no unit is applied here.
		/// </summary>
		[DataMember]
		public long IncomingMessageTimestamp { get; }
		/// <summary>
		/// This metadata is typed as AbstractMetadata, while the push responses use
		/// IUnreadMessageMetadata.
		/// </summary>
		[DataMember]
		public IEnumerable<AbstractMetadata> NotificationMetadata { get; }
		#endregion

		#region Constructors
		public PrivateChatStateUpdateResponse(string chatId, string chatName, int globalUnreadCount, PrivateChatState state, string incomingMessageSnippet, long incomingMessageTimestamp, IEnumerable<AbstractMetadata> notificationMetadata)
		{
			ChatId = chatId;
			ChatName = chatName;
			GlobalUnreadCount = globalUnreadCount;
			State = state;
			IncomingMessageSnippet = incomingMessageSnippet;
			IncomingMessageTimestamp = incomingMessageTimestamp;
			NotificationMetadata = notificationMetadata;
		}
		#endregion
	}
}
