/*
 * Checks Apple push tokens from clients and converts valid ones to the server-side token type;
 * GetPushToken reuses IsValidPushToken, so both accept the same inputs.
 */
using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices;
using IProtocolDevicePushToken = CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Device.IDevicePushToken;
using ProtocolAppleDevicePushToken = CaldaVex.Core.FrontEnd.Mobile.Protocol.AppleDevicePushToken;

namespace CaldaVex.Core.FrontEnd.Mobile.Device {
  /// <summary>
  /// Implementation of <see cref="IPushTokenPolicy"/> for Apple push tokens.
  /// </summary>
  public sealed class ApplePushTokenPolicy : IPushTokenPolicy {
    /// <inheritdoc />
    public Boolean IsValidPushToken(IProtocolDevicePushToken devicePushToken) {
      AssertionHelper.NotNull(devicePushToken, "devicePushToken");
      // The as-cast yields null for a token of another platform, and ?. turns that into a null
      // string, so a foreign token and an empty token string both give false.
      return !String.IsNullOrEmpty((devicePushToken as ProtocolAppleDevicePushToken)?.PushToken);
    }

    /// <inheritdoc />
    public IDevicePushToken GetPushToken(IProtocolDevicePushToken devicePushToken) {
      AssertionHelper.NotNull(devicePushToken, "devicePushToken");
      if (!IsValidPushToken(devicePushToken)) {
        throw new ArgumentException(String.Format("Cannot translate push token of invalid type '{0}'.", devicePushToken));
      }
      return new AppleDevicePushToken(((ProtocolAppleDevicePushToken) devicePushToken).PushToken);
    }
  }
}
