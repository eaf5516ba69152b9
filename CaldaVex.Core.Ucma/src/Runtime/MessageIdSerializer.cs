/*
 * Converts persistent group message IDs to and from a single-colon string of type, version,
 * numeric message ID and Unix-millisecond timestamp. IsSerializable lets a caller test an ID
 * before calling Serialize. Serialize throws for non-persistent group and instant message IDs as
 * well as for unknown kinds. Deserialize accepts only the group layout and cannot restore the
 * ordering ID, so it asks the supplied provider for a new one on each call.
 */
using System;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.GroupMessaging;
using CaldaVex.Core.Ucma.Conversations;

namespace CaldaVex.Core.Ucma.Runtime
{
	internal sealed class MessageIdSerializer : IMessageIdSerializer
	{
		#region Constant Fields

		/// <summary>
		/// Written into every output and compared ordinally on read; any other version string is
		/// rejected.
		/// </summary>
		private const string SerializationVersion = "v162";
		private const string SerializedGroupMessageIdType = "g";

		/// <summary>
		/// A single ':' is used with no RemoveEmptyEntries, unlike the file and photo formats, so
		/// empty fields keep their position and are then rejected when the numbers are parsed.
		/// </summary>
		private static readonly char[] SerializedComponentSeparator = new []{':'};
		private const int SerializedPersistentGroupMessageIdComponentCount = 4;

		private const int SerializedTypeComponentIndex = 0;
		private const int SerializedVersionComponentIndex = 1;
		private const int SerializedPersistentGroupMessageIdComponentIndex = 2;
		private const int SerializedPersistentGroupMessageTimestampComponentIndex = 3;

		#endregion

		#region IMessageIdSerializer Implementation

		/// <inheritdoc />
		public bool IsSerializable(Core.Collaboration.Model.Messages.IMessageId messageId)
		{
			AssertionHelper.NotNull(messageId, nameof(messageId));

			// True for exactly the case Serialize handles without throwing.
			return messageId is PersistentGroupMessageId;
		}

		/// <inheritdoc />
		public string Serialize(Core.Collaboration.Model.Messages.IMessageId messageId)
		{
			AssertionHelper.NotNull(messageId, nameof(messageId));

			PersistentGroupMessageId persistentGroupMessageId = messageId as PersistentGroupMessageId;
			if (persistentGroupMessageId != null)
			{
				// Example: message ID 42 with a timestamp 1.5 seconds after the Unix epoch gives
				// 'g:v162:42:1500'. ToUnixTimeMilliseconds drops sub-millisecond precision, and
				// the ordering ID is not written at all.
				return string.Format("{0}:{1}:{2}:{3}", 
				                     SerializedGroupMessageIdType, 
				                     SerializationVersion, 
				                     persistentGroupMessageId.MessageId, 
				                     persistentGroupMessageId.Timestamp.ToUnixTimeMilliseconds());
			}
			// The two known non-serializable kinds get their own messages; any other type falls
			// through to the generic error.
			if (messageId is NonPersistentGroupMessageId)
			{
				throw new Common.Data.SerializationException($"Cannot serialize message ID '{messageId}' as non-persistent group message IDs are not serializable.");
			}
			if (messageId is InstantMessageId)
			{
				throw new Common.Data.SerializationException($"Cannot serialize message ID '{messageId}' as instant message IDs are not serializable.");
			}

			throw new Common.Data.SerializationException($"Cannot serialize message ID '{messageId}' as the type of the message ID is not recognized.");
		}

		/// <inheritdoc />
		public Core.Collaboration.Model.Messages.IMessageId Deserialize(string serializedMessageId, IOrderingIdProvider messageOrderingIdProvider)
		{
			// Check arguments
			AssertionHelper.NotNullOrEmpty(serializedMessageId, nameof(serializedMessageId));
			AssertionHelper.NotNull(messageOrderingIdProvider, nameof(messageOrderingIdProvider));

			// Split serialized string
			string[] serializedComponents = serializedMessageId.Split(SerializedComponentSeparator);
			// Exactly four parts: 'g:v162:42' fails here, and so does any string with an extra
			// colon.
			if (serializedComponents.Length != SerializedPersistentGroupMessageIdComponentCount)
			{
				throw new Common.Data.SerializationException($"Cannot deserialize message ID '{serializedMessageId}' as it has an incorrect format.");
			}

			// Ensure we're using the right version.
			string serializationVersion = serializedComponents[SerializedVersionComponentIndex];
			if (!string.Equals(serializationVersion, SerializationVersion, StringComparison.Ordinal))
			{
				throw new Common.Data.SerializationException($"Cannot deserialize message ID as the version '{serializationVersion}' does not match the expected version '{SerializationVersion}'.");
			}

			string messageIdType = serializedComponents[SerializedTypeComponentIndex];
			// Only the group type letter is accepted, and the comparison is case-sensitive.
			if (!string.Equals(messageIdType, SerializedGroupMessageIdType, StringComparison.Ordinal))
			{
				throw new Common.Data.SerializationException($"Cannot deserialize message ID as the message ID type '{messageIdType}' does not match the expected message ID type '{SerializedGroupMessageIdType}'.");
			}

			string serializedGroupMessageId = serializedComponents.ElementAt(SerializedPersistentGroupMessageIdComponentIndex);
			long groupMessageId;
			// Under the default integer style an optional sign and surrounding whitespace are
			// accepted; an empty field or a value beyond the long range throws.
			if (!long.TryParse(serializedGroupMessageId, out groupMessageId))
			{
				throw new Common.Data.SerializationException($"Cannot deserialize group message ID as the serialized group message ID '{serializedGroupMessageId}' is not a valid message ID.");
			}

			string serializedTimestamp = serializedComponents.ElementAt(SerializedPersistentGroupMessageTimestampComponentIndex);
			long timestampMilliseconds;
			if (!long.TryParse(serializedTimestamp, out timestampMilliseconds))
			{
				throw new Common.Data.SerializationException($"Cannot deserialize group message ID as the serialized timestamp '{serializedTimestamp}' is not a valid timestamp.");
			}

			// Called only after every field has parsed, so a rejected string never reaches the
			// provider. Deserializing the same string twice yields whatever two ordering IDs the
			// provider returns.
			long orderingId = messageOrderingIdProvider.GetNextOrderingId();
			// A value that parses but lies outside the range DateTimeOffset can represent makes
			// this call throw ArgumentOutOfRangeException rather than a SerializationException.
			DateTimeOffset timestamp = DateTimeOffset.FromUnixTimeMilliseconds(timestampMilliseconds);
			return new PersistentGroupMessageId(groupMessageId, orderingId, timestamp);
		}

		#endregion
	}
}
