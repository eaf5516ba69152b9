using System;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Ucma.GroupMessaging
{
	/// <summary>
	/// <para>
	/// Group message ID for persistent messages that have read message IDs.
	/// This class wraps long integers containing message IDs.
	/// </para>
	/// </summary>
	internal sealed class PersistentGroupMessageId :
		BaseGroupMessageId
	{
		/// <summary>
		/// Initialises a new instance of the <see cref="PersistentGroupMessageId"/> class.
		/// </summary>
		/// <param name="messageId">Message ID.</param>
		/// <param name="orderingId">Ordering ID for these message IDs.</param>
		/// <param name="timestamp">The timestamp for the message.</param>
		public PersistentGroupMessageId(long messageId, long orderingId, DateTimeOffset timestamp) : base(orderingId, timestamp)
		{
			// Checked before the value is stored, so an instance never holds an invalid message
			// ID.
			UcmaAssertionHelper.ValidGroupMessageId(messageId);

			MessageId = messageId;
		}

		#region Properties

		/// <summary>
		/// Gets the message ID.
		/// </summary>
		public long MessageId { get; }

		#endregion

		#region Overriding object

		/// <summary>
		/// Indicates whether this instance and the specified object are equal.
		/// </summary>
		/// <param name="other">The object to compare with the current instance.</param>
		/// <returns>
		/// True if the specified object is equal to the current object; otherwise, false.
		/// </returns>
		public override bool Equals(IMessageId other)
		{
			// Equality uses only the server message ID. Two IDs with the same message ID but a
			// different ordering ID or timestamp are equal.
			PersistentGroupMessageId otherId = other as PersistentGroupMessageId;

			if (otherId == null)
			{
				return false;
			}

			// Don't check ordering ID.
			return MessageId.Equals(otherId.MessageId);
		}

		/// <summary>
		/// Indicates whether this instance and a specified object are equal.
		/// </summary>
		/// <returns>
		/// True if <paramref name="obj" /> and this instance are the same type and represent the same value; otherwise, false.
		/// </returns>
		/// <param name="obj">Another object to compare to.</param>
		/// <filterpriority>2</filterpriority>
		public override bool Equals(object obj)
		{
			return Equals(obj as PersistentGroupMessageId);
		}

		/// <summary>
		/// Returns the hash code for this instance.
		/// </summary>
		/// <returns>
		/// A 32-bit signed integer that is the hash code for this instance.
		/// </returns>
		/// <filterpriority>2</filterpriority>
		public override int GetHashCode()
		{
			// Hashes the message ID alone, to match Equals.
			return MessageId.GetHashCode();
		}

		#endregion

		#region Implementation of IComparable<in IMessageId>

		/// <summary>
		/// Compares the current instance with another object of the same type and returns an integer that indicates whether the current instance precedes, follows, or occurs in the same position in the sort order as the other object.
		/// </summary>
		/// <param name="other">An object to compare with this object.</param>
		/// <returns>
		/// A value that indicates the relative order of the objects being compared. The return value has the following meanings: Value Meaning Less than zero This instance precedes <paramref name="other"/> in the sort order.
		///  Zero This instance occurs in the same position in the sort order as <paramref name="other"/>.
		///  Greater than zero This instance follows <paramref name="other"/> in the sort order.
		///  
		/// </returns>
		public override int CompareTo(IMessageId other)
		{
			AssertionHelper.NotNull(other, "other");

			// Two persistent IDs are ordered by message ID, for example 41 before 42, whatever
			// their timestamps are.
			PersistentGroupMessageId otherId = other as PersistentGroupMessageId;
			if (otherId != null)
			{
				return MessageId.CompareTo(otherId.MessageId);
			}

			// Mixed kinds fall back to the base comparison, which is not shown here.
			return base.CompareTo(other);
		}

		/// <summary>
		/// Returns a human-readable representation of the message ID.
		/// </summary>
		/// <returns>
		/// A human-readable representation of the message ID.
		/// </returns>
		public override string ToString()
		{
			return string.Format("[Persistent Group Message ID: Message ID='{0}', Timestamp='{1}', Ordering ID='{2}]", MessageId, Timestamp, OrderingId);
		}

		#endregion
	}
}
