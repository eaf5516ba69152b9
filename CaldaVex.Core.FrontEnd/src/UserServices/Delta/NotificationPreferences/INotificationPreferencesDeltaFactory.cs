/*
 * Builds the notification preferences delta from an IPreferencesModel passed in as the
 * notification preferences model.
 */
using CaldaVex.Core.FrontEnd.UserServices.Model;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.NotificationPreferences
{
    internal interface INotificationPreferencesDeltaFactory
    {
        INotificationPreferencesDelta CreateNotificationPreferencesDelta(IPreferencesModel notificationPreferencesModel);
    }
}
