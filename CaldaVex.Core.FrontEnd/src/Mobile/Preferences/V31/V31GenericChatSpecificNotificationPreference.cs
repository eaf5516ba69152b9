using System;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V31
{
    /// <summary>
    /// A generic v3.1 notification preference for a chat.
    /// </summary>
    public sealed class V31GenericChatSpecificNotificationPreference
    {
        /// <summary>
        /// Creates a package.
        /// </summary>
        /// <param name="id">The chat ID this notification preference relates to.</param>
        /// <param name="customNotificationMode">The custom notification mode for the chat.</param>
        public V31GenericChatSpecificNotificationPreference(String id, V31GenericCustomNotificationMode customNotificationMode)
        {
            // Neither argument is checked here, so Id may be null or empty; the converters pass it
            // through unchanged.
            Id = id;
            CustomNotificationMode = customNotificationMode;
        }

        /// <summary>
        /// Gets the chat ID this notification preference relates to.
        /// </summary>
        public String Id { get; }

        /// <summary>
        /// Gets the custom notification mode for the chat.
        /// </summary>
        public V31GenericCustomNotificationMode CustomNotificationMode { get; }
    }
}
