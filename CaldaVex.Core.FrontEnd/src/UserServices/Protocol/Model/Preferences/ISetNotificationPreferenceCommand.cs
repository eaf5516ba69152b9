namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Preferences
{
    /// <summary>
    /// A client command that changes its notification preferences. The platform's command manager applies it by its concrete type.
    /// </summary>
    public interface ISetNotificationPreferenceCommand
    {
    }
}
