/*
 * A web user's notification preferences: global option flags kept apart for toasts and sounds,
 * custom preferences keyed by chat id, change events for each, and per-chat sound and toast
 * policies; the model is disposable.
 */
using System;
using System.Collections.Generic;
using CaldaVex.Core.FrontEnd.UserServices.Model;

namespace CaldaVex.Core.FrontEnd.Web.Preferences
{
    internal interface IWebNotificationPreferencesModel : IPreferencesModel, IDisposable
    {
        event EventHandler<EventArgs> GlobalPreferenceChanged;
        event EventHandler<WebCustomNotificationPreferenceChangedEventArgs> CustomPreferenceChanged;

        /// <summary>
        /// No chat id is passed; the key comes from the preference's own ChatId.
        /// </summary>
        void SetCustomNotificationPreference(IWebCustomNotificationPreference customNotificationPreference);

        bool HasCustomNotificationPreference(string chatId);
        IWebCustomNotificationPreference GetCustomNotificationPreference(string chatId);
        IEnumerable<string> GetCustomNotificationPreferencesChatIds();

        /// <summary>
        /// The options are flags, so one call can set several; AllMessages with Mentions is 5.
        /// </summary>
        void SetGlobalToastNotificationOptions(WebGlobalNotificationOptions webGlobalNotificationOptions);
        void SetGlobalSoundNotificationOptions(WebGlobalNotificationOptions webGlobalNotificationOptions);

        WebGlobalNotificationOptions GetGlobalSoundNotificationOptions();
        WebGlobalNotificationOptions GetGlobalToastNotificationOptions();

        IWebNotifiablePolicy GetSoundNotifiablePolicy(string chatId);
        IWebNotifiablePolicy GetToastNotifiablePolicy(string chatId);
    }
}
