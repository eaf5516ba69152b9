/*
 * Push response that reports a private chat's state with the global unread count and unread
 * message metadata. It implements IPushResponse and dispatches through Accept. Public setters
 * allow the constructor's values to be replaced.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses
{
	[Serializable]
	[DataContract(Namespace = DataContractNamespace.Response)]
	public sealed class PrivateChatStateUpdatePushResponse : IPushResponse
	{
		#region Properties
		[DataMember]
		public int GlobalUnreadCount { get; set; }
		[DataMember]
		public PrivateChatState State { get; set; }
		[DataMember]
		public string ChatId { get; set; }
		[DataMember]
		public IEnumerable<IUnreadMessageMetadata> Metadata { get; set; }

		#endregion

		#region Constructors

		/// <summary>
		/// Assigns each argument unchecked; nulls for the chat ID or metadata are stored as given.
		/// </summary>
		public PrivateChatStateUpdatePushResponse(int globalUnreadCount, PrivateChatState state, string chatId, IEnumerable<IUnreadMessageMetadata> metadata)
		{
			GlobalUnreadCount = globalUnreadCount;
			State = state;
			ChatId = chatId;
			Metadata = metadata;
		}

		#endregion Constructors

		#region IPushResponse Methods

		/// <summary>
		/// Visit(this) binds at compile time to the PrivateChatStateUpdatePushResponse overload of
		/// the visitor, so no cast is needed on the visitor's side.
		/// </summary>
		public T Accept<T>(IPushResponseVisitor<T> pushResponseVisitor)
		{
			return pushResponseVisitor.Visit(this);
		}

		#endregion
	}
}
