using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Formatting
{
    /// <summary>
    /// Represents an <see cref="IMessageTransformer"/> which can transform the content of an
    /// <see cref="IMessage"/>.
    /// </summary>
    public sealed class ConditionalMessageTransformer : IMessageTransformer
    {
        /// <summary>
        /// The <see cref="IMessageContentTransformer"/> which can be used to transform content.
        /// </summary>
        private readonly IMessageContentTransformer messageContentTransformer;

        /// <summary>
        /// Initializes a new <see cref="ConditionalMessageTransformer"/> instance using the
        /// specified <paramref name="messageContentTransformer"/>.
        /// </summary>
        /// <param name="messageContentTransformer">The
        /// <see cref="IMessageContentTransformer"/> to use when transforming a
        /// message.</param>
        public ConditionalMessageTransformer(IMessageContentTransformer messageContentTransformer)
        {
            AssertionHelper.NotNull(messageContentTransformer, "messageContentTransformer");

            this.messageContentTransformer = messageContentTransformer;
        }

        /// <summary>
        /// Transforms the specified <see cref="IMessage"/>.
        /// </summary>
        /// <param name="message">The <see cref="IMessage"/> whose content should be transformed.</param>
        /// <returns>An updated copy of <paramref name="message"/> whose content has been transformed.</returns>
        public IMessage Transform(IMessage message)
        {
            AssertionHelper.NotNull(message, "message");
            // Only the concrete Message type is accepted, because a changed message is rebuilt as
            // a new Message.
            AssertionHelper.OfType(message, typeof(Message), "message");

            var content = messageContentTransformer.Transform(message.Content);
            // Unchanged content, detected by reference, returns the same message instance.
            // Otherwise id, sender, timestamp and metadata are copied into a new message around
            // the transformed content.
            if (ReferenceEquals(message.Content, content))
                return message;
            return new Message(message.Id, message.SenderId, content, message.Timestamp,
                message.MessageMetadata);
        }
    }
}
