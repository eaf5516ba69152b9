/*
 * Pairs a conversation timestamp with an absolute index as an immutable sorting key. It formats
 * both values in ToString.
 */
using System;

namespace CaldaVex.Core.Ucma.Conversations.Private
{
	internal sealed class TimestampUcmaConversationSortingKey
	{
		#region Constructors

		public TimestampUcmaConversationSortingKey(DateTimeOffset timestamp, int absoluteIndex)
		{
			this.Timestamp = timestamp;
			this.AbsoluteIndex = absoluteIndex;
		}

		#endregion

		#region Methods

		public override string ToString()
		{
			// Formats Timestamp with the current culture's default DateTimeOffset format, since no
			// format provider is given.
			return string.Format("[Timestamp UCMA Conversation Sorting Key: Timestamp='{0}', AbsoluteIndex='{1}']", this.Timestamp, this.AbsoluteIndex);
		}

		#endregion

		#region Properties

		public int AbsoluteIndex { get; }
		public DateTimeOffset Timestamp { get; }

		#endregion
	}
}
