using System.Linq;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.Mobile.Protocol.Model.Preferences;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Preferences;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences
{
    /// <summary>
    /// Gives a generic mobile device its notification preferences at log on: the global mode and
    /// the custom mode of every chat that has one. With a notification preferences model of
    /// another type there is nothing to give and the result is <see langword="null" />.
    /// </summary>
    internal sealed class GenericInitializationResponsePreferencesGenerator : IInitializationResponsePreferencesGenerator
    {
        private readonly ISessionModel sessionModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="GenericInitializationResponsePreferencesGenerator"/> class.
        /// </summary>
        /// <param name="sessionModel">The session model.</param>
        public GenericInitializationResponsePreferencesGenerator(ISessionModel sessionModel)
        {
            AssertionHelper.NotNull(sessionModel, "sessionModel");

            this.sessionModel = sessionModel;
        }

        /// <inheritdoc />
        public INotificationPreferences GetInitializationResponsePreferences()
        {
            if (!(this.sessionModel.NotificationPreferences is IGenericNotificationPreferencesModel notificationPreferences))
            {
                Logger.Error("Cannot get initialization preferences because notification preferences model is of wrong type '{0}'.", this.sessionModel.NotificationPreferences);
                return null;
            }

            return new GenericNotificationPreferences
            {
                GlobalNotificationMode = notificationPreferences.GetGlobalNotificationMode(),
                ChatSpecificNotificationPreferences = notificationPreferences.GetCustomNotificationModeChatIds()
                    .Select(chatId => new GenericChatSpecificNotificationPreference
                    {
                        ChatId = chatId,
                        CustomNotificationMode = notificationPreferences.GetCustomNotificationMode(chatId),
                    })
                    .ToList(),
            };
        }
    }
}
