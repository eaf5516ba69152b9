/*
 * Picks the notification preferences delta class that matches the runtime type of a preferences
 * model. It tests the web model first, then the generic model, then the simple mobile model, and
 * throws ArgumentException for any other model.
 */
using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.Web.Preferences;
using CaldaVex.Core.FrontEnd.Mobile.Preferences;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.NotificationPreferences
{
    /// <summary>
    /// Implementation of the notification preferences delta factory.
    /// </summary>
    internal sealed class NotificationPreferencesDeltaFactory : INotificationPreferencesDeltaFactory
    {
        #region Implementation of the INotificationPreferencesDeltaFactory

        /// <see cref="INotificationPreferencesDeltaFactory.CreateNotificationPreferencesDelta" />
        public INotificationPreferencesDelta CreateNotificationPreferencesDelta(IPreferencesModel notificationPreferencesModel)
        {
            AssertionHelper.NotNull(notificationPreferencesModel, "notificationPreferencesModel");

            // Each check uses as plus a null test, so the first matching type wins; if one model
            // class derives from another, the earlier check takes it.
            var webNotificationPreferencesModel = notificationPreferencesModel as WebNotificationPreferencesModel;
            if (webNotificationPreferencesModel != null)
            {
                return new WebNotificationPreferencesDelta(webNotificationPreferencesModel);
            }

            var genericNotificationPreferencesModel = notificationPreferencesModel as GenericNotificationPreferencesModel;
            if (genericNotificationPreferencesModel != null)
            {
                return new GenericNotificationPreferencesDelta(genericNotificationPreferencesModel);
            }

            // A simple mobile model is wrapped by the same GenericNotificationPreferencesDelta
            // used for the generic model.
            var simpleNotificationPreferencesModel = notificationPreferencesModel as SimpleMobileNotificationPreferencesModel;
            if (simpleNotificationPreferencesModel != null)
            {
                return new GenericNotificationPreferencesDelta(simpleNotificationPreferencesModel);
            }
            
            // Reached for any model that matches none of the three classes above; the model's
            // ToString text goes into the message.
            throw new ArgumentException(string.Format("Cannot create a notification preferences delta from the model '{0} as it is not a valid notification preferences model.", notificationPreferencesModel));
        }

        #endregion
    }
}
