/*
 * Describes which chats a filter matches, either by restricting it to group or private chats or by
 * listing chat names per ChatType, plus a MarkAsRead flag.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Filter
{
	using System.Collections.Generic;

	public class ChatMatchCriteria
	{
		public ChatMatchCriteria()
		{
		}

		public ChatMatchCriteria(bool markAsRead)
		{
			this.MarkAsRead = markAsRead;
		}

		public ChatMatchCriteria(ChatType chatType)
			: this(chatType, false)
		{
		}

		public ChatMatchCriteria(ChatType chatType, bool markAsRead)
			: this(markAsRead)
		{
			// At most one of the two flags becomes true. For any ChatType other than Group or
			// Private, both stay false.
			this.OnlyGroup = chatType == ChatType.Group;
			this.OnlyPrivate = chatType == ChatType.Private;
		}

		public ChatMatchCriteria(Dictionary<ChatType, List<string>> chatNamesByType)
			: this(chatNamesByType, false)
		{
		}

		public ChatMatchCriteria(Dictionary<ChatType, List<string>> chatNamesByType, bool markAsRead)
			: this(markAsRead)
		{
			this.ChatNamesByType = chatNamesByType;
		}

		/// <summary>
		/// Getter-only, so it is set only by the dictionary overloads and is null otherwise. The
		/// dictionary is kept by reference.
		/// </summary>
		public Dictionary<ChatType, List<string>> ChatNamesByType
		{
			get;
		}

		public bool MarkAsRead
		{
			get;
			set;
		}

		public bool OnlyGroup
		{
			get;
			set;
		}

		public bool OnlyPrivate
		{
			get;
			set;
		}
	}
}
