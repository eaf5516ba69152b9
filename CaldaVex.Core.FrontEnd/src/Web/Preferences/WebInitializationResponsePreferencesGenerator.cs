/*
 * Builds the notification-preferences part of an initialization response from the current session.
 * GetInitializationResponsePreferences reads the session's notification preferences model and
 * gathers the custom per-chat preferences of known group and private chats. It maps these,
 * together with the global toast and sound options, into protocol objects.
 * GetWebCustomNotificationPreference turns each model preference into its protocol counterpart by
 * runtime type. The session model given to the constructor is the only state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Preferences;
using CaldaVex.Core.FrontEnd.Web.Protocol.Preferences;

namespace CaldaVex.Core.FrontEnd.Web.Preferences
{
    internal sealed class WebInitializationResponsePreferencesGenerator : IInitializationResponsePreferencesGenerator
    {
        public WebInitializationResponsePreferencesGenerator(ISessionModel sessionModel)
        {
            AssertionHelper.NotNull(sessionModel, "sessionModel");

            this.sessionModel = sessionModel;
        }

        /// <summary>
        /// Returns null after logging an error when the session's preferences model is not the web
        /// model, so callers receive no preferences in that case.
        /// </summary>
        public INotificationPreferences GetInitializationResponsePreferences()
        {
            IWebNotificationPreferencesModel notificationPreferences = sessionModel.NotificationPreferences as IWebNotificationPreferencesModel;
            if (notificationPreferences == null)
            {
                Logger.Error("Cannot get initialization preferences because notification preferences model is of wrong type '{0}'.", sessionModel.NotificationPreferences);
                return null;
            }

            // Group IDs come first, then contact IDs. Concat keeps duplicates, so an ID that
            // appears in both lists and has a custom preference yields two entries.
            IEnumerable<string> groupChatIds = sessionModel.Groups.ModelIds;
            IEnumerable<string> privateChatIds = sessionModel.Contacts.GetContacts();

            // LINQ defers this query and the Select below. Unless the property setter materializes
            // them, the chat lists and custom preferences are read only when
            // CustomNotificationPreferences is enumerated, and they reflect the model at that
            // moment.
            IEnumerable<IWebCustomNotificationPreference> customNotificationPreferences =
                (from chatId
                 in groupChatIds.Concat(privateChatIds)
                 where notificationPreferences.HasCustomNotificationPreference(chatId)
                 select notificationPreferences.GetCustomNotificationPreference(chatId));

            return new Protocol.Preferences.WebNotificationPreferences
            {
                CustomNotificationPreferences = customNotificationPreferences.Select(GetWebCustomNotificationPreference),
                GlobalToastNotificationOptions = WebNotificationPreferencesDeltaUtilities.ConvertGlobalNotificationOptions(notificationPreferences.GetGlobalToastNotificationOptions()),
                GlobalSoundNotificationOptions = WebNotificationPreferencesDeltaUtilities.ConvertGlobalNotificationOptions(notificationPreferences.GetGlobalSoundNotificationOptions())
            };
        }

        /// <summary>
        /// Chooses the protocol type from the model preference's runtime type, testing group first
        /// and private second. The chat ID and enabled flag are copied as they are, and both option
        /// sets are converted. Any other type throws an ArgumentException. Because this runs inside
        /// a deferred Select, that exception appears wherever the sequence is enumerated.
        /// </summary>
        private static Protocol.Preferences.IWebCustomNotificationPreference GetWebCustomNotificationPreference(Preferences.IWebCustomNotificationPreference webCustomNotificationPreference)
        {
            WebCustomGroupNotificationPreference webCustomGroupNotificationPreference = webCustomNotificationPreference as WebCustomGroupNotificationPreference;
            if (webCustomGroupNotificationPreference != null)
            {
                return new Protocol.Preferences.WebCustomGroupNotificationPreference
                {
                    ChatId = webCustomGroupNotificationPreference.ChatId,
                    IsEnabled = webCustomGroupNotificationPreference.IsEnabled,
                    SoundNotificationOptions = WebNotificationPreferencesDeltaUtilities.ConvertCustomGroupNotificationOptions(webCustomGroupNotificationPreference.SoundNotificationOptions),
                    ToastNotificationOptions = WebNotificationPreferencesDeltaUtilities.ConvertCustomGroupNotificationOptions(webCustomGroupNotificationPreference.ToastNotificationOptions)
                };
            }

            WebCustomPrivateNotificationPreference webCustomPrivateNotificationPreference = webCustomNotificationPreference as WebCustomPrivateNotificationPreference;
            if (webCustomPrivateNotificationPreference != null)
            {
                return new Protocol.Preferences.WebCustomPrivateNotificationPreference
                {
                    ChatId = webCustomPrivateNotificationPreference.ChatId,
                    IsEnabled = webCustomPrivateNotificationPreference.IsEnabled,
                    SoundNotificationOptions = WebNotificationPreferencesDeltaUtilities.ConvertCustomPrivateNotificationOptions(webCustomPrivateNotificationPreference.SoundNotificationOptions),
                    ToastNotificationOptions = WebNotificationPreferencesDeltaUtilities.ConvertCustomPrivateNotificationOptions(webCustomPrivateNotificationPreference.ToastNotificationOptions)
                };
            }

            throw new ArgumentException(string.Format("Cannot convert web custom notification preference of unknown type '{0}'.", webCustomNotificationPreference));
        }

        /// <summary>
        /// Supplies the preferences model and the group and contact lists; it is set once in the
        /// constructor.
        /// </summary>
        private readonly ISessionModel sessionModel;
    }
}
