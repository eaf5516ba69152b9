/*
 * Maps an Apple device ID received at log-on to the matching server-side device identifier.
 * CanHandle selects this strategy by the Apple base type, and GetDeviceIdentifier builds a phone
 * or tablet identifier from the ID's Udid.
 */
using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.Mobile.Protocol;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Concierge;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Device;

namespace CaldaVex.Core.FrontEnd.Mobile.Device {
  /// <summary>
  /// An implementation of <see cref="ILogOnConciergeStrategy"/> that handles requests from Apple mobile devices.
  /// </summary>
  public sealed class AppleDeviceLogOnConciergeStrategy : ILogOnConciergeStrategy {
    /// <inheritdoc />
    public Boolean CanHandle(IDeviceId deviceId) {
      AssertionHelper.NotNull(deviceId, "deviceId");
      return deviceId is AbstractAppleDeviceId;
    }

    /// <inheritdoc />
    public IDeviceIdentifier GetDeviceIdentifier(IDeviceId deviceId) {
      AssertionHelper.OfType(deviceId, typeof(AbstractAppleDeviceId), "deviceId");
      AbstractAppleDeviceId appleDeviceId = (AbstractAppleDeviceId) deviceId;
      if (appleDeviceId is ApplePhoneDeviceId) {
        return new ApplePhoneDeviceIdentifier(appleDeviceId.Udid);
      }
      if (appleDeviceId is AppleTabletDeviceId) {
        return new AppleTabletDeviceIdentifier(appleDeviceId.Udid);
      }
      // Reached by any Apple subtype other than phone or tablet; the message embeds the ID's
      // ToString output.
      throw new ArgumentException(String.Format("Cannot determine device identifier for unrecognized device ID '{0}'.", deviceId), "deviceId");
    }
  }
}
