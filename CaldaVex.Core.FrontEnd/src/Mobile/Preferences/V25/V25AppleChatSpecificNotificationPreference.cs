namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V25
{
    /// <summary>
    /// DTO object for storing the Apple notification preference of a single chat.
    /// </summary>
    public sealed class V25AppleChatSpecificNotificationPreference
    {
        /// <summary>
        /// No arguments are checked, so the id may be null and any enum value is accepted.
        /// </summary>
        public V25AppleChatSpecificNotificationPreference(string id, V25AppleCustomNotificationMode customNotificationMode)
        {
            Id = id;
            CustomNotificationMode = customNotificationMode;
        }

        /// <summary>
        /// Gets the chat id.
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// Gets the custom notification mode of the chat.
        /// </summary>
        public V25AppleCustomNotificationMode CustomNotificationMode { get; }
    }
}
