/*
 * Records, as group metadata, the identifier of the last message read in a group.
 */
using System;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Collaboration.Model.Groups;

namespace CaldaVex.Core.Collaboration.Model.Preferences
{
    public sealed class LastReadMessageMetadata : IGroupMetadata, IEquatable<IGroupMetadata>
    {
        public LastReadMessageMetadata(IMessageId messageId)
        {
            AssertionHelper.NotNull(messageId, "messageId");

            MessageId = messageId;
        }

        public IMessageId MessageId { get; }

        /// <summary>
        /// Equality and hashing defer to the message identifier's own Equals and GetHashCode; only
        /// another LastReadMessageMetadata can match.
        /// </summary>
        public bool Equals(IGroupMetadata other) => other is LastReadMessageMetadata metadata && MessageId.Equals(metadata.MessageId);

        public override bool Equals(object obj) => Equals(obj as IGroupMetadata);

        public override int GetHashCode() => MessageId.GetHashCode();

        public override string ToString() => $"[Last Read Message Metadata: Message ID='{MessageId}']";
    }
}
