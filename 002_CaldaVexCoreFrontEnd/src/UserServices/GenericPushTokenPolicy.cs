namespace CaldaVex.Core.FrontEnd.UserServices {

  using CaldaVex.Core.Common.Runtime;
  using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Device;
  using System;
  using IDevicePushToken = Protocol.Model.Device.IDevicePushToken;

  /// <summary>
  /// Only GenericDevicePushToken values with a non-empty DeviceId are valid; other token types, or
  /// null, are invalid.
  /// </summary>
  public sealed class GenericPushTokenPolicy : IPushTokenPolicy {

    /* IsValidPushToken Method */
    public Boolean IsValidPushToken(IDevicePushToken devicePushToken) => !String.IsNullOrEmpty((devicePushToken as GenericDevicePushToken)?.DeviceId);

    /* GetPushToken Method */
    public Common.Api.Push.IDevicePushToken GetPushToken(IDevicePushToken devicePushToken) {
      AssertionHelper.NotNull(devicePushToken, nameof(devicePushToken));
      if (!IsValidPushToken(devicePushToken)) {
        // This also fires for a generic token whose DeviceId is empty.
        throw new ArgumentException($"Cannot translate push token of invalid type '{devicePushToken}'.");
      }

      // The cast cannot fail because IsValidPushToken has already confirmed the type.
      return new Common.Api.Push.GenericDevicePushToken(((GenericDevicePushToken)devicePushToken).DeviceId);
    }
  }
}
