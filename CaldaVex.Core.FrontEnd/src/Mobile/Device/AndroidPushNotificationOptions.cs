using CaldaVex.Core.FrontEnd.UserServices.Connection;

namespace CaldaVex.Core.FrontEnd.Mobile.Device {
  /// <summary>
  /// Holds options used for Android push notifications.
  /// </summary>
  public sealed class AndroidPushNotificationOptions : IPushNotificationOptions {
    /// <summary>
    /// Initializes a new instance of this <see cref="AndroidPushNotificationOptions"/> class.
    /// </summary>
    public AndroidPushNotificationOptions() {
    }
  }
}
