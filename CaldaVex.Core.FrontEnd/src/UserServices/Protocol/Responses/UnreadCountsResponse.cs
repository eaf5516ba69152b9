/*
 * Persistent response that holds a global unread count and a sequence of per-chat unread counts.
 * Both properties are settable, and the constructor stores them unchecked.
 */
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses
{
	[DataContract(Namespace = DataContractNamespace.Response)]
	public sealed class UnreadCountsResponse : IPersistentResponse
	{
		#region Properties
		[DataMember]
		public int GlobalUnreadCount { get; set; }
		[DataMember]
		public IEnumerable<UnreadCount> UnreadCounts { get; set; }
		#endregion

		#region Constructors

		public UnreadCountsResponse(int globalUnreadCount, IEnumerable<UnreadCount> unreadCounts)
		{
			// The global count is stored as given; nothing here compares it with the per-chat
			// counts.
			GlobalUnreadCount = globalUnreadCount;
			UnreadCounts = unreadCounts;
		}
		#endregion Constructors
	}
}
