namespace CaldaVex.Core.Infrastructure.Exchange.MailboxServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;

    /// <summary>
    /// Utilities for parsing, creating and comparing exchange conversation index structures.
    /// </summary>
    /// <remarks>
    /// See http://msdn.microsoft.com/en-us/library/ee255268.aspx for an explanation of conversation indexes.
    /// Layout handled by this class:
    /// 22 bytes - Header
    ///     1 byte - value is '01'
    ///     5 bytes - time stamp in big endian format (the 5 bytes following the leading '01' byte of the file time)
    ///     16 bytes - unique value - just a guid, generated using Guid.NewGuid()
    /// 5 bytes per response level
    ///     4 bytes - delta time = current time - parent's time, stored in big endian format.
    ///               If the highest bit is '0' the delta is shifted right by 18 bits; if it is '1' the delta is shifted right by 23 bits.
    ///     1 byte - trailing byte.
    ///
    /// So, for example an entirely new root conversation index will be 22 bytes, and each derived message appends another 5 bytes.
    /// </remarks>
    public sealed class ConversationIndexUtilities : IConversationIndexUtilities
    {
        /// <summary>
        /// Default delta used to calculate the time offset between new events in a conversation.
        /// </summary>
        private const long DefaultDeltaInNanoSeconds = 10000000;

        /// <summary>
        /// The length in bytes of a conversation index header.
        /// </summary>
        private const int ConversationIndexHeaderLength = 22;

        /// <summary>
        /// The length in bytes of a response level.
        /// </summary>
        private const int ResponseLevelLength = 5;

        /// <summary>
        /// The length in bytes of a packed origin time.
        /// </summary>
        private const int PackedOriginTimeLength = 5;

        /// <summary>
        /// The length in bytes of a packed delta time.
        /// </summary>
        private const int PackedDeltaTimeLength = 4;

        /// <summary>
        /// The timestamp provider instance used to provide time stamps for conversations.
        /// </summary>
        private readonly ITimestampProvider timestampProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConversationIndexUtilities" /> class.
        /// </summary>
        /// <param name="timestampProvider">An instance of timestamp provider used to retrieve timestamps in UTC.</param>
        public ConversationIndexUtilities(ITimestampProvider timestampProvider)
        {
            AssertionHelper.NotNull(timestampProvider, "timestampProvider");
            this.timestampProvider = timestampProvider;
        }

        /// <summary>
        /// Static random instance guarantees better shuffling in multi-threaded scenario. Note that System.Random is not thread safe,
        /// however creating new instances but seeding them with Environment.Tickcount can yield issues on a properly configured server
        /// (which appears to allow multiple threads to hit the same tick and be scheduled onto the same processor...).
        /// </summary>
        private static readonly Random Random = new Random();

        /// <summary>
        /// Creates a header (22 bytes) for a new conversation index.
        /// </summary>
        /// <returns>22 byte array containing the version byte, the timestamp as the next 5 bytes and a guid as the remaining 16 bytes.</returns>
        public IEnumerable<byte> CreateConversationIndex()
        {
            // PackOriginTime throws when the current file time's top byte is not 0x01, so this
            // fails for clock values outside that range.
            return PackConversationIndexHeader(this.timestampProvider.GetDateTimeOffset().ToFileTime(), Guid.NewGuid());
        }

        /// <summary>
        /// Creates a derived conversation index from a given  conversation index.
        /// </summary>
        /// <param name="conversationIndex">Conversation index from which to derive the conversation index.</param>
        /// <returns>Modified array of bytes.</returns>
        public IEnumerable<byte> CreateDerivedConversationIndex(IEnumerable<byte> conversationIndex)
        {
            AssertionHelper.NotNull(conversationIndex, "conversationIndex");

            // Validity is checked before the time is extracted so that a bad length reports this
            // message rather than one from a nested helper.
            if (!this.IsConversationIndexValid(conversationIndex))
            {
                throw new ArgumentException(string.Format("Cannot create derived conversation index from conversation index of length {0} as it is not a valid index", conversationIndex.Count()), "conversationIndex");
            }

            var conversationIndexArray = conversationIndex.ToArray();

            // Extract the parent's time stamp.
            long parentTime = this.ExtractLastTime(conversationIndexArray);

            // Get the difference to use (uses default multiple unless more time has elapsed.)
            long delta = this.timestampProvider.GetDateTimeOffset().ToFileTime() - parentTime;

            // A clock behind the parent's time would give a negative delta, which PackDeltaTime
            // rejects, so one second is used instead.
            if (delta < 0)
            {
                // If the timestamp provider is not giving accurate timestamps (the message should have been sent into the past), use the default delta.
                delta = DefaultDeltaInNanoSeconds;
            }

            return PackDerived(conversationIndexArray, delta);
        }

        /// <summary>
        /// Checks that the first item in conversationIndex is '1' (the conversation index version), and checks it for valid length.
        /// </summary>
        /// <remarks>
        /// The first item in the conversationIndex. There also appears to be a max size of the byte array.
        /// Therefore, this method is reliable for checking whether a conversation index is valid.
        /// </remarks>
        /// <param name="conversationIndex">The given conversation index.</param>
        /// <returns>True if the serialized conversation index seems valid; false if not. An empty conversation index will be considered an invalid conversation index.</returns>
        public bool IsConversationIndexValid(IEnumerable<byte> conversationIndex)
        {
            AssertionHelper.NotNull(conversationIndex, "conversationIndex");

            // A valid index is at least 22 bytes with 0x01 first, followed by whole 5-byte
            // response levels; for example, 27 and 32 pass, and 25 fails.
            return conversationIndex.Count() >= ConversationIndexHeaderLength &&
                   conversationIndex.ElementAt(0) == 0x01 && (conversationIndex.Count() - ConversationIndexHeaderLength) % ResponseLevelLength == 0;
        }

        /// <summary>
        /// Unpacks the passed origin time into a file time.
        /// </summary>
        /// <remarks>
        /// The leading '01' byte is restored in front of the 5 packed bytes and the remaining bytes are left as zero,
        /// then the 8 bytes are read as a big endian value.
        /// </remarks>
        /// <param name="packedTime">The packed time.</param>
        /// <returns>The date time truncated to the count of nanoseconds since 01/01/1601.</returns>
        private static long ExtractOriginTime(byte[] packedTime)
        {
            // The 0x01 top byte is put back and the two dropped low bytes read as zero, so the
            // value is the packed time rounded down to 65536 ticks.
            if (packedTime.Length != PackedOriginTimeLength)
            {
                throw new ArgumentException(string.Format("Cannot extract origin time from packed time of length {0} as a packed origin must be {1} bytes.", packedTime.Length, PackedOriginTimeLength), "packedTime");
            }

            var timeSlice = new byte[sizeof(long)];
            timeSlice[0] = 0x01; // First byte is always 0x01.

            // Take the original 5 bytes, and leave the remaining bytes as 0.
            Array.Copy(packedTime, 0, timeSlice, 1, PackedOriginTimeLength);

            // The slice is built most significant byte first, so it is reversed before
            // BitConverter, which reads little endian on the platform this code targets.
            var timeAsNanosecs = BitConverter.ToInt64(timeSlice.Reverse().ToArray(), 0);
            return timeAsNanosecs;
        }

        /// <summary>
        /// Unpacks packed delta time.
        /// </summary>
        /// <remarks>
        /// The 4 packed bytes are read as a big endian value, which is shifted left by 18 bits, or by 23 bits if the highest bit of the first byte is set.
        /// </remarks>
        /// <param name="packedTime">The packed bytes.</param>
        /// <returns>The previous time added on to this nanosecond delta equals the time that this conversation was established.</returns>
        private static long ExtractDeltaTime(byte[] packedTime)
        {
            // The result is added to the running timestamp, so the shift used must match the one
            // PackDeltaTime chose from the top bit.
            if (packedTime.Length != PackedDeltaTimeLength)
            {
                throw new ArgumentException(string.Format("Cannot extract delta time from packed time of length {0} as a packed delta must be {1} bytes.", packedTime.Length, PackedDeltaTimeLength), "packedTime");
            }

            // Reversing the four big endian bytes into the low half of a little endian long gives
            // the packed 32-bit value.
            var mostSignificantBytes = new byte[sizeof(long)];
            packedTime.Reverse().ToArray().CopyTo(mostSignificantBytes, 0);
            mostSignificantBytes[3] = (byte) (mostSignificantBytes[3] & 0x7f); // Remove the first bit (set 0x80 to 0)

            // Shift by the relevant amount based on the first bit.
            return BitConverter.ToInt64(mostSignificantBytes, 0) << ((packedTime[0] & 0x80) == 0 ? 18 : 23);
        }

        /// <summary>
        /// Creates a header (22 bytes) for a new conversation index.
        /// </summary>
        /// <returns>Characters as a byte array.</returns>
        private static byte[] PackConversationIndexHeader(long originTime, Guid conversationIndex)
        {
            var header = new byte[ConversationIndexHeaderLength];
            header[0] = 0x01;
            PackOriginTime(originTime).CopyTo(header, 1);
            conversationIndex.ToByteArray().CopyTo(header, 6);
            return header;
        }

        /// <summary>
        /// Packs origin time as a byte array.
        /// </summary>
        /// <param name="nanoseconds">The date time to mess with.</param>
        /// <returns>The packed.</returns>
        private static byte[] PackOriginTime(long nanoseconds)
        {
            // Reversing the little endian bytes gives big endian order, so index 0 is the most
            // significant byte, which must be 0x01 for the header layout.
            var bigEndianTime = BitConverter.GetBytes(nanoseconds).Reverse().ToArray();

            if (bigEndianTime[0] != 1)
            {
                throw new ArgumentOutOfRangeException("nanoseconds", "Cannot pack a time larger than '9/6/2057 11:40:07 PM' or less than '5/5/1829 11:50:03 PM '.");
            }

            var originTime = new byte[PackedOriginTimeLength];
            // Bytes 1 to 5 are kept, and the two least significant bytes are discarded.
            Array.Copy(bigEndianTime, 1, originTime, 0, PackedOriginTimeLength);
            return originTime;
        }

        /// <summary>
        /// Packs a derived message.
        /// </summary>
        /// <param name="conversationIndex">The conversation index.</param>
        /// <param name="delta">The delta.</param>
        /// <returns>The modified conversation index.</returns>
        private static byte[] PackDerived(byte[] conversationIndex, long delta)
        {
            AssertionHelper.NotNull(conversationIndex, "conversationIndex");
            var derivedMessage = new byte[conversationIndex.Length + ResponseLevelLength];

            // Copy original message.
            conversationIndex.CopyTo(derivedMessage, 0);

            // Add delta time (4 bytes)
            PackDeltaTime(delta).CopyTo(derivedMessage, conversationIndex.Length);

            // Set the trailing byte of the response level.
            derivedMessage[conversationIndex.Length + PackedDeltaTimeLength] = (byte) (Random.Next() << 4 & 0xf);

            return derivedMessage;
        }

        /// <summary>
        /// Packs delta time.
        /// </summary>
        /// <param name="nanoseconds">The date time.</param>
        /// <returns>Packed delta time.</returns>
        private static byte[] PackDeltaTime(long nanoseconds)
        {
            // Negative is impossible as the parent must be earlier in time (2 people with the same date/time nanosecs?)
            if (nanoseconds < 0)
            {
                throw new ArgumentOutOfRangeException("nanoseconds", "Delta time must be greater than or equal to zero");
            }

            // A delta is packed as 31 bits after a shift of at most 23, so anything that still
            // exceeds int.MaxValue after that shift cannot be stored.
            if (nanoseconds >> 23 > int.MaxValue)
            {
                throw new ArgumentOutOfRangeException("nanoseconds", "Delta time must be less than 57 years.");
            }

            // 1st case: value shifted by 18 bits fits
            if (nanoseconds >> 18 <= int.MaxValue)
            {
                // After reversal the low 32 bits of the shifted value are the last four bytes, big
                // endian; skipping the first four drops the zero high half.
                var deltaTime = BitConverter.GetBytes(nanoseconds >> 18).Reverse().Skip(4).ToArray();
                return deltaTime;
            }

            // 2nd case: value shifted by 23 bits
            var longDeltaTime = BitConverter.GetBytes(nanoseconds >> 23).Reverse().Skip(4).ToArray();

            // ‘1’ must be set to highest bit in the first byte
            longDeltaTime[0] |= 0x80;
            return longDeltaTime;
        }

        /// <summary>
        /// Slices the passed array deterministically. No checking for proper length.
        /// </summary>
        /// <param name="array">The array to slice.</param>
        /// <param name="offset">The offset from which to start the slice.</param>
        /// <param name="length">The length of the slice.</param>
        /// <returns>The sliced array.</returns>
        private static byte[] Slice(byte[] array, int offset, int length)
        {
            // The slice end may equal the array length, so the upper bound passed is Length + 1.
            AssertionHelper.InRange(array.Length + 1, offset + length, "byte index to slice to");

            var slice = new byte[length];
            Array.Copy(array, offset, slice, 0, length);
            return slice;
        }

        /// <summary>
        /// Find the original processor time from the packed bytes.
        /// </summary>
        /// <param name="conversationIndex">The conversation index.</param>
        /// <returns>The original time.</returns>
        private long ExtractLastTime(byte[] conversationIndex)
        {
            AssertionHelper.NotNull(conversationIndex, "conversationIndex");

            if (!this.IsConversationIndexValid(conversationIndex))
            {
                throw new ArgumentException(string.Format("Cannot extract the last time from the conversation index of length {0} as it is not a valid conversation index.", conversationIndex.Length), "conversationIndex");
            }

            // Extract the original conversation creation timestamp (the time in the header).
            long outlookTimeStamp = ExtractOriginTime(Slice(conversationIndex, 1, PackedOriginTimeLength));

            // Iterate through 5-byte chunks of packed (if more than 22 bytes length), adding the response levels in order to get the latest time stamp.
            for (int i = 0; i < (conversationIndex.Length - ConversationIndexHeaderLength) / ResponseLevelLength; i++)
            {
                long deltaTime = ExtractDeltaTime(Slice(conversationIndex, ConversationIndexHeaderLength + (i * ResponseLevelLength), PackedDeltaTimeLength));
                outlookTimeStamp += deltaTime;
            }

            return outlookTimeStamp;
        }
    }
}
