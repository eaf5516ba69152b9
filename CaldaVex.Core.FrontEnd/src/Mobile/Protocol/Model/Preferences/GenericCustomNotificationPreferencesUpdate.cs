using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Preferences;

namespace CaldaVex.Core.FrontEnd.Mobile.Protocol.Model.Preferences
{
    /// <summary>
    /// Represents a request to update a notification preference for a specific chat.
    /// </summary>
    public sealed class GenericCustomNotificationPreferencesUpdate : INotificationPreferencesUpdate
    {
        /// <summary>
        /// An initialization constructor to keep the object immutable after construction.
        /// </summary>
        /// <remarks>
        /// Really the only purpose of the init constructor is to eliminate defensive
        /// copies (that would be necessary if a mutable member was passed as an argument),
        /// and to simplify future refactoring.
        /// </remarks>
        public GenericCustomNotificationPreferencesUpdate(String chatId, GenericCustomNotificationMode customNotificationMode)
        {
            // A null chat ID is rejected at construction, so ChatId is never null afterwards. An
            // empty string is still accepted.
            AssertionHelper.NotNull(chatId, "chatId");

            ChatId = chatId;
            CustomNotificationMode = customNotificationMode;
        }

        /// <summary>
        /// Gets the ID of the chat for which to customize notification settings.
        /// </summary>
        public String ChatId { get; }

        /// <summary>
        /// Gets the new notification setting for the requested chat ID.
        /// </summary>
        public GenericCustomNotificationMode CustomNotificationMode { get; }

        /// <inheritdoc />
        public override String ToString()
        {
            // Both values appear quoted, so an empty chat ID still shows up visibly in logs as ''.
            return String.Format("[Generic Custom Notification Preferences Update: Chat ID='{0}', Custom Notification Mode='{1}']",
                ChatId, CustomNotificationMode);
        }
    }
}
