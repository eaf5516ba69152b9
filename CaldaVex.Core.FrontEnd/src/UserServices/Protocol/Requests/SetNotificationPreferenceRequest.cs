using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Preferences;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests
{
  /// <summary>
  /// Sets the notification preferences for the user.
  /// </summary>
  public sealed class SetNotificationPreferenceRequest
    : BaseClientRequest
  {
    /// <summary>
    /// The command is stored as given and may be null; its contents are not checked here.
    /// </summary>
    public SetNotificationPreferenceRequest(int incomingRequestId, ISetNotificationPreferenceCommand notificationPreferencesCommand)
      : base(incomingRequestId)
    {
      this.NotificationPreferenceCommand = notificationPreferencesCommand;
    }

    /// <summary>
    /// Gets the new notification preferences.
    /// </summary>
    public ISetNotificationPreferenceCommand NotificationPreferenceCommand { get; }
  }
}
