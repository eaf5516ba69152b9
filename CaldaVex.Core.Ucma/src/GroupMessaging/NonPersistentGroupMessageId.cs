using System;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Ucma.GroupMessaging
{
	/// <summary>
	/// Group message ID not representing persistent messages that have no internal message ID.
	/// </summary>
	internal sealed class NonPersistentGroupMessageId :
		BaseGroupMessageId
	{
		/// <summary>
		/// Initialises a new instance of the <see cref="NonPersistentGroupMessageId"/> class.
		/// </summary>
		/// <param name="orderingId">Ordering ID for these message IDs.</param>
		/// <param name="timestamp">The timestamp for the message.</param>
		public NonPersistentGroupMessageId(long orderingId, DateTimeOffset timestamp) : base(orderingId, timestamp)
		{
		}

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
			// Only another non-persistent ID can be equal, so a persistent ID with the same
			// ordering ID and timestamp never matches.
			NonPersistentGroupMessageId otherId = other as NonPersistentGroupMessageId;

			if (otherId == null)
			{
				return false;
			}

			// Both the ordering ID and the timestamp must match, because without a server message
			// ID these two are all that identify the message.
			return OrderingId == otherId.OrderingId && Timestamp.Equals(otherId.Timestamp);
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
			return Equals(obj as NonPersistentGroupMessageId);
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
			// The hash uses the same two fields as Equals, which keeps equal IDs in the same hash
			// bucket.
			return new HashCodeBuilder().AddItems(OrderingId, Timestamp).Result;
		}

		/// <summary>
		/// Returns a human-readable representation of the message ID.
		/// </summary>
		/// <returns>
		/// A human-readable representation of the message ID.
		/// </returns>
		public override string ToString()
		{
			return string.Format("[Non-Persistent Group Message ID: Ordering ID='{0}', Timestamp='{1}']", OrderingId, Timestamp);
		}

		#endregion
	}
}
