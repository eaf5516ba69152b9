/*
 * Accepts only protocol-model push tokens that are GenericDevicePushToken with a non-empty
 * DeviceId. GetPushToken turns such a token into a new GenericDevicePushToken returned as the
 * UserServices token interface.
 */
namespace CaldaVex.Core.FrontEnd.UserServices {

  using CaldaVex.Core.Common.Runtime;
  using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Device;
  using System;

  public sealed class GenericPushTokenPolicy : IPushTokenPolicy {

    /* IsValidPushToken Method */
    public Boolean IsValidPushToken(Protocol.Model.Device.IDevicePushToken devicePushToken) => !String.IsNullOrEmpty((devicePushToken as GenericDevicePushToken)?.DeviceId);

    /* GetPushToken Method */
    public IDevicePushToken GetPushToken(Protocol.Model.Device.IDevicePushToken devicePushToken) {
      AssertionHelper.NotNull(devicePushToken, nameof(devicePushToken));
      if (!IsValidPushToken(devicePushToken)) {
        throw new ArgumentException($"Cannot translate push token of invalid type '{devicePushToken}'.");
      }

      // The cast cannot fail because IsValidPushToken has just confirmed the type.
      return new GenericDevicePushToken(((GenericDevicePushToken)devicePushToken).DeviceId);
    }
  }
}
