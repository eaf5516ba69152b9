using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences
{
    /// <summary>
    /// Contains data relevant to a notification mode change event.
    /// </summary>
    internal sealed class GenericCustomNotificationModeChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes an instance of the event args with a reference to the chat ID
        /// for which the notification mode changed.
        /// </summary>
        /// <param name="chatId">The chat ID for which the notification mode changed.</param>
        public GenericCustomNotificationModeChangedEventArgs(String chatId)
        {
            // The chat ID is stored as given. Null is not rejected here.
            ChatId = chatId;
        }

        /// <summary>
        /// Gets the ID of the chat for which the notification mode changed.
        /// </summary>
        public String ChatId { get; }
    }
}
