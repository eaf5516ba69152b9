using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices;

namespace CaldaVex.Core.FrontEnd.Mobile.Device {
  /// <summary>
  /// Identifies an iPhone device.
  /// </summary>
  public sealed class ApplePhoneDeviceIdentifier : AbstractAppleDeviceIdentifier {
    /// <summary>
    /// Initializes a new instance of this ApplePhoneDeviceIdentifier class.
    /// </summary>
    /// <param name="deviceId">The Apple-provided device identifier.</param>
    public ApplePhoneDeviceIdentifier(String deviceId)
      : base(deviceId) {
    }

    /// <summary>
    /// The visitor's phone overload is picked by the static type of this.
    /// </summary>
    public override T Accept<T>(IMobileDeviceIdentifierVisitor<T> mobileDeviceIdentifierVisitor) {
      AssertionHelper.NotNull(mobileDeviceIdentifierVisitor, "mobileDeviceIdentifierVisitor");
      return mobileDeviceIdentifierVisitor.Visit(this);
    }

    /// <summary>
    /// {@inheritDoc}
    /// </summary>
    public override Boolean Equals(IDeviceIdentifier other) {
      // The base check matches any Apple identifier with the same ID, so this keeps a phone from
      // equalling a tablet with that ID.
      return base.Equals(other) && (other is ApplePhoneDeviceIdentifier);
    }

    /// <summary>
    /// {@inheritDoc}
    /// </summary>
    public override String ToString() {
      return "[Apple Phone Device: '" + DeviceId + "']";
    }
  }
}
