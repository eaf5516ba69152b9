/*
 * Produces the notification preferences placed in an initialization response.
 */
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Preferences;

namespace CaldaVex.Core.FrontEnd.UserServices.Preferences
{
    internal interface IInitializationResponsePreferencesGenerator
    {
        INotificationPreferences GetInitializationResponsePreferences();
    }
}
