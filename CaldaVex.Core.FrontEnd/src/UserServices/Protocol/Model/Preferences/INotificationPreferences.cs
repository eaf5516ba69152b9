namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Preferences
{
    /// <summary>
    /// The notification preferences sent to a client at log-on. Each platform has its own concrete type.
    /// </summary>
    public interface INotificationPreferences
    {
    }
}
