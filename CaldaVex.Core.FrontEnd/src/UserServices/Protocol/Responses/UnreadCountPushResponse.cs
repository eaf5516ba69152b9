/*
 * Push response that carries the global unread count, one chat's unread count update, that chat's
 * ID and type, and unread message metadata. It dispatches to a push-response visitor through
 * Accept.
 */
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses
{
	[DataContract(Namespace = DataContractNamespace.Response)]
	public sealed class UnreadCountPushResponse : IPushResponse
	{
		#region Properties
		[DataMember]
		public int GlobalUnreadCount { get; set; }
		[DataMember]
		public UnreadCountUpdate UnreadCountUpdate { get; set; }
		[DataMember]
		public string ChatId { get; set; }
		[DataMember]
		public ChatType ChatType { get; set; }
		[DataMember]
		public IEnumerable<IUnreadMessageMetadata> Metadata { get; set; }
		#endregion
		#region Constructors
		/// <summary>
		/// The parameter unreadMessageMetadata is stored as Metadata, which is the serialized name.
		/// Assignments run in a different order from the parameters, which has no effect because
		/// these are plain auto-properties.
		/// </summary>
		public UnreadCountPushResponse(int globalUnreadCount, UnreadCountUpdate unreadCountUpdate, string chatId, ChatType chatType, IEnumerable<IUnreadMessageMetadata> unreadMessageMetadata)
		{
			GlobalUnreadCount = globalUnreadCount;
			Metadata = unreadMessageMetadata;
			UnreadCountUpdate = unreadCountUpdate;
			ChatType = chatType;
			ChatId = chatId;
		}

		#endregion Constructors
		#region IPushResponse Methods

		/// <summary>
		/// Visit(this) binds at compile time to the UnreadCountPushResponse overload, so the
		/// visitor receives the concrete type.
		/// </summary>
		public T Accept<T>(IPushResponseVisitor<T> pushResponseVisitor)
		{
			return pushResponseVisitor.Visit(this);
		}

		#endregion
	}
}
