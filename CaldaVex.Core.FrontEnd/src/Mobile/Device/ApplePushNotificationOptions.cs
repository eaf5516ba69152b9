using CaldaVex.Core.FrontEnd.UserServices.Connection;

namespace CaldaVex.Core.FrontEnd.Mobile.Device {
  /// <summary>
  /// Holds options used for Apple push notifications.
  /// </summary>
  public sealed class ApplePushNotificationOptions : IPushNotificationOptions {
    /// <summary>
    /// Initializes a new instance of this <see cref="ApplePushNotificationOptions"/> class.
    /// </summary>
    /// <param name="showAlert">Whether to show a native alert.</param>
    public ApplePushNotificationOptions(bool showAlert) {
      // The value is fixed at construction, so changing whether an alert shows needs a new options
      // object.
      ShowAlert = showAlert;
    }

    /// <summary>Gets whether to show a native alert.</summary>
    public bool ShowAlert { get; }

    /// <inheritdoc />
    public override string ToString() {
      return $"[Apple Push Notification Options: Show Alert='{ShowAlert}']";
    }
  }
}
