using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.Ucma.Conversations.Private
{
    internal interface IOutboundMessageGenerationStrategy
    {
        /// <summary>
        /// Builds the outbound message sent on the given call.
        /// </summary>
        IWrappedOutboundInstantMessage GetOutboundPrivateInstantMessage(
            IWrappedInstantMessagingCall wrappedInstantMessagingCall,
            IMessageContent messageContent);

        /// <summary>
        /// Provides a message to be displayed to the user informing them that the local user has just sent a message.
        ///
        /// This is useful as some modalities, like Skype cannot broadcast typing messages, so use this as an alternate
        /// mechanism.
        /// </summary>
        string GetToastMessage(IMessageContent messageContent);
    }
}
