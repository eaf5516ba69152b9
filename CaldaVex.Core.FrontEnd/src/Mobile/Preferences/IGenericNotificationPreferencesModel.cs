/*
 * Internal preferences model that holds one global notification mode and per-chat custom modes. It
 * raises an event when either kind changes, lists the chats that have a custom mode, and hands out
 * a notifiable policy for each chat.
 */
using System;
using System.Collections.Generic;
using CaldaVex.Core.FrontEnd.UserServices.Model;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences
{
    using Protocol.Model.Preferences;

    /// <summary>
    /// It inherits IDisposable, so whoever creates an instance is responsible for disposing it.
    /// </summary>
    internal interface IGenericNotificationPreferencesModel : IPreferencesModel, IDisposable
    {
        event EventHandler<EventArgs> GlobalNotificationModeChanged;
        event EventHandler<GenericCustomNotificationModeChangedEventArgs> CustomNotificationModeChanged;

        GenericCustomNotificationMode DefaultCustomNotificationMode { get; }

        void SetGlobalNotificationMode(GenericGlobalNotificationMode notificationMode);
        GenericGlobalNotificationMode GetGlobalNotificationMode();

        void SetCustomNotificationMode(string chatId, GenericCustomNotificationMode customNotificationMode);
        GenericCustomNotificationMode GetCustomNotificationMode(string chatId);
        IEnumerable<string> GetCustomNotificationModeChatIds();

        IGenericNotifiablePolicy GetNotifiablePolicy(string chatId);
    }
}
