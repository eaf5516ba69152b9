using System;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    /// <summary>
    /// <see cref="EventArgs"/> class for events that indicate that the properties of a participant
    /// in a conversation on a Skype for Business Server have changed.
    /// </summary>
    public sealed class WrappedParticipantPropertiesChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedParticipantPropertiesChangedEventArgs"/> class.
        /// </summary>
        public WrappedParticipantPropertiesChangedEventArgs()
        {
        }

        /// <summary>
        /// Gets or sets a <see cref="IWrappedConversationParticipant"/> instance that represents the conversation participant that raised the event.
        /// </summary>
        public IWrappedConversationParticipant ConversationParticipant { get; set; }
    }
}
