using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.PersistentChat
{
    /// <summary>
    /// This class is a factory of wrapped formatted chat messages.
    /// </summary>
    internal sealed class WrappedFormattedOutboundChatMessageFactory : IWrappedFormattedOutboundChatMessageFactory
    {
        /// <summary>
        /// Creates a new formatted outbound chat message.
        /// </summary>
        /// <param name="isAlert">
        /// A value indicating whether the message is an alert.
        /// </param>
        /// <param name="storySubject">
        /// The subject of the story to be included in the original chat rooms publication.
        /// </param>
        /// <returns>
        /// A new chat message.
        /// </returns>
        public IWrappedFormattedOutboundChatMessage CreateFormattedOutboundChatMessage(bool isAlert, string storySubject)
        {
            // The story subject becomes the story title of the created message; null means no
            // story title.
            return new WrappedFormattedOutboundChatMessage(isAlert, storySubject);
        }
    }
}
