/*
 * Maps an Android device ID received at log-on to the matching server-side device identifier.
 * CanHandle lets a caller pick this strategy by checking for the Android base type, and
 * GetDeviceIdentifier then turns a tablet or phone ID into its identifier, carrying over the
 * DeviceId string.
 */
using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.Mobile.Protocol;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Concierge;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Device;

namespace CaldaVex.Core.FrontEnd.Mobile.Device {
  /// <summary>
  /// An implementation of <see cref="ILogOnConciergeStrategy"/> that handles requests from Android mobile devices.
  /// </summary>
  public sealed class AndroidDeviceLogOnConciergeStrategy : ILogOnConciergeStrategy {
    /// <inheritdoc />
    public Boolean CanHandle(IDeviceId deviceId) {
      AssertionHelper.NotNull(deviceId, "deviceId");
      return deviceId is AbstractAndroidDeviceId;
    }

    /// <inheritdoc />
    public IDeviceIdentifier GetDeviceIdentifier(IDeviceId deviceId) {
      AssertionHelper.OfType(deviceId, typeof(AbstractAndroidDeviceId), "deviceId");
      AbstractAndroidDeviceId androidDeviceId = (AbstractAndroidDeviceId) deviceId;
      // Any Android subtype other than tablet or phone falls through to the exception below, so a
      // new subtype needs its own branch here.
      if (androidDeviceId is AndroidTabletDeviceId) {
        return new AndroidTabletDeviceIdentifier(androidDeviceId.DeviceId);
      }
      if (androidDeviceId is AndroidPhoneDeviceId) {
        return new AndroidPhoneDeviceIdentifier(androidDeviceId.DeviceId);
      }
      throw new ArgumentException(String.Format("Cannot determine device identifier for unrecognized device ID '{0}'.", deviceId), "deviceId");
    }
  }
}
