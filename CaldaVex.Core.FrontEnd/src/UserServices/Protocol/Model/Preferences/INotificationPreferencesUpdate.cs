namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Preferences
{
    /// <summary>
    /// One change to the notification preferences (global or for one chat), sent to the client in a notification preferences update.
    /// </summary>
    public interface INotificationPreferencesUpdate
    {
    }
}
