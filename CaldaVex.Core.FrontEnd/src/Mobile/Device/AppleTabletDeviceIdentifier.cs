using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices;

namespace CaldaVex.Core.FrontEnd.Mobile.Device {
  /// <summary>
  /// Identifies an iPad device.
  /// </summary>
  public sealed class AppleTabletDeviceIdentifier : AbstractAppleDeviceIdentifier {
    /// <summary>
    /// Initializes a new instance of this AppleTabletDeviceIdentifier class.
    /// </summary>
    /// <param name="deviceId">The Apple-provided device identifier.</param>
    public AppleTabletDeviceIdentifier(String deviceId)
      : base(deviceId) {
    }

    /// <summary>
    /// The visitor's tablet overload is picked by the static type of this.
    /// </summary>
    public override T Accept<T>(IMobileDeviceIdentifierVisitor<T> mobileDeviceIdentifierVisitor) {
      AssertionHelper.NotNull(mobileDeviceIdentifierVisitor, "mobileDeviceIdentifierVisitor");
      return mobileDeviceIdentifierVisitor.Visit(this);
    }

    /// <summary>
    /// {@inheritDoc}
    /// </summary>
    public override Boolean Equals(IDeviceIdentifier other) {
      // The base check matches any Apple identifier with the same ID, so this keeps a tablet from
      // equalling a phone with that ID.
      return base.Equals(other) && (other is AppleTabletDeviceIdentifier);
    }

    /// <summary>
    /// {@inheritDoc}
    /// </summary>
    public override String ToString() {
      return "[Apple Tablet Device: '" + DeviceId + "']";
    }
  }
}
