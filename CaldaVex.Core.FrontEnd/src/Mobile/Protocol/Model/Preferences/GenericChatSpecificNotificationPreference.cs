using System;

namespace CaldaVex.Core.FrontEnd.Mobile.Protocol.Model.Preferences
{
    /// <summary>
    /// Represents a client-specific notification preferences (per-chat settings).
    /// </summary>
    public sealed class GenericChatSpecificNotificationPreference
    {
        /// <summary>
        /// Gets or sets the ID of the chat for which to customize notifications.
        /// </summary>
        public String ChatId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the chat-specific notification setting.
        /// </summary>
        public GenericCustomNotificationMode CustomNotificationMode { get; set; }
    }
}
