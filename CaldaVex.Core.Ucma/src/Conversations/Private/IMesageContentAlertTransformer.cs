using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.Ucma.Conversations.Private
{
    /// <summary>
    /// Represents an object that will take a message and convert certain strings in the message into items that will trigger
    /// alerts.
    /// </summary>
    internal interface IMesageContentAlertTransformer
    {
        /// <summary>
        /// The received-message event arguments give the context for changing the message content.
        /// </summary>
        MessageContent TransformMessageContent(WrappedInstantMessageReceivedEventArgs wrappedInstantMessageReceivedEventArgs, MessageContent messageContent);        
    }
}
