/*
 * Applies a set-notification-preference command as an update.
 */
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Preferences;

namespace CaldaVex.Core.FrontEnd.UserServices.Preferences
{
    internal interface ICommandManager
    {
        void Update(ISetNotificationPreferenceCommand setNotificationPreferenceCommand);
    }
}
