/*
 * Push response that reports a multiparty chat's state with the global unread count and unread
 * message metadata. It implements IPushResponse and dispatches to a visitor through Accept. Every
 * property has a public setter, so values set by the constructor can be replaced later.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses
{
	[Serializable]
	[DataContract(Namespace = DataContractNamespace.Response)]
	public sealed class MultipartyChatStateUpdatePushResponse : IPushResponse
	{
		#region Properties
		[DataMember]
		public int GlobalUnreadCount { get; set; }
		[DataMember]
		public MultipartyChatState State { get; set; }
		[DataMember]
		public string ChatId { get; set; }
		[DataMember]
		public IEnumerable<IUnreadMessageMetadata> Metadata { get; set; }
		#endregion

		#region Constructors

		/// <summary>
		/// Stores each argument unchecked; null chat IDs or null metadata are kept as given.
		/// </summary>
		public MultipartyChatStateUpdatePushResponse(int globalUnreadCount, MultipartyChatState state, string chatId, IEnumerable<IUnreadMessageMetadata> metadata)
		{
			GlobalUnreadCount = globalUnreadCount;
			State = state;
			ChatId = chatId;
			Metadata = metadata;
		}

		#endregion Constructors

		#region IPushResponse Methods

		/// <summary>
		/// Visit(this) binds at compile time to the visitor's MultipartyChatStateUpdatePushResponse
		/// overload, so each push type reaches its own handler without a cast.
		/// </summary>
		public T Accept<T>(IPushResponseVisitor<T> pushResponseVisitor)
		{
			return pushResponseVisitor.Visit(this);
		}

		#endregion
	}
}
