/*
 * Maps a message to sequence properties only when its ID is an InstantMessageId, copying that ID's
 * MessageId and SequenceId into a new MessageSequenceProperties; any other message yields null.
 */
namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    ///     Represents a mechanism for providing sequence properties for instant message identifiers.
    /// </summary>
    internal sealed class InstantMessageIdSequencePropertiesProvider : IMessageSequencePropertiesProvider
    {
        /// <inheritdoc/>
        public MessageSequenceProperties GetSequenceProperties(IMessage message)
        {
            AssertionHelper.NotNull(message, "message");

            var instantMessageId = message.Id as InstantMessageId;
            // Null here covers both a null Id and an Id of another type, because the as-cast gives
            // null in both cases.
            if (instantMessageId == null)
            {
                return null;
            }

            return new MessageSequenceProperties(instantMessageId.MessageId, instantMessageId.SequenceId);
        }
    }
}
