/*
 * Pairs a message's content with its metadata items and gives the pair value equality.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Collaboration.Model.Messages
{
    public sealed class MessageData : IEquatable<MessageData>
    {
        public MessageData(IMessageContent messageContent, IEnumerable<IMessageMetadata> metadata)
        {
            AssertionHelper.NotNull(messageContent, "messageContent");
            AssertionHelper.NotNull(metadata, "metadata");

            MessageContent = messageContent;
            Metadata = metadata;
        }

        public IMessageContent MessageContent { get; }

        public IEnumerable<IMessageMetadata> Metadata { get; }

        /// <summary>
        /// Content is compared through its own Equals first, then metadata with SequenceEqual,
        /// which is order-sensitive: lists [a, b] and [b, a] are unequal even though they hold the
        /// same items. A null argument gives false.
        /// </summary>
        public bool Equals(MessageData other)
        {
            if (other == null)
            {
                return false;
            }

            if (!MessageContent.Equals(other.MessageContent))
            {
                return false;
            }

            return Metadata.SequenceEqual(other.Metadata);
        }

        /// <summary>
        /// Only another MessageData can be equal; other objects and null fail the pattern match and
        /// give false.
        /// </summary>
        public override bool Equals(object obj) => obj is MessageData data && Equals(data);

        public override int GetHashCode() =>
            new HashCodeBuilder().AddItems(MessageContent, Metadata).Result;

        public override string ToString() => $"[{nameof(MessageData)}: {nameof(MessageContent)}='{MessageContent}', {nameof(Metadata)}='{Metadata}']";
    }
}
