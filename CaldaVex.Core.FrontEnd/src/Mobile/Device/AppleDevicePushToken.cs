using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices;

namespace CaldaVex.Core.FrontEnd.Mobile.Device {
  /// <summary>
  /// Holds the server-generated push token for an Apple device.
  /// </summary>
  public sealed class AppleDevicePushToken : IDevicePushToken {
    /// <summary>
    /// Initializes a new instance of this AppleDevicePushToken class.
    /// </summary>
    /// <param name="pushToken">The server-generated push token.</param>
    public AppleDevicePushToken(String pushToken) {
      AssertionHelper.NotNull(pushToken, "pushToken");
      PushToken = pushToken;
    }

    /// <summary>
    /// Gets the server-generated push token.
    /// </summary>
    public String PushToken { get; private set; }

    public T Accept<T>(IMobileDevicePushTokenVisitor<T> mobileDevicePushTokenVisitor) {
      // The visitor is not null-checked here, unlike the identifier classes, so a null visitor
      // throws on the call.
      return mobileDevicePushTokenVisitor.Visit(this);
    }

    /// <inheritdoc />
    public Boolean Equals(IDevicePushToken other) {
      // Tokens compare without regard to case, and GetHashCode below hashes without regard to
      // case as well.
      return (other is AppleDevicePushToken &&
       String.Equals(PushToken, ((AppleDevicePushToken) other).PushToken, StringComparison.OrdinalIgnoreCase));
    }

    public override Boolean Equals(Object obj) {
      return Equals(obj as IDevicePushToken);
    }

    public override Int32 GetHashCode() {
      return StringComparer.OrdinalIgnoreCase.GetHashCode(PushToken);
    }

    /// <inheritdoc />
    public override String ToString() {
      return "[Apple Push Token: '" + PushToken + "']";
    }
  }
}
