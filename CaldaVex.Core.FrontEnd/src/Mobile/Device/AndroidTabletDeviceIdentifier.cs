using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices;

namespace CaldaVex.Core.FrontEnd.Mobile.Device {
  /// <summary>
  /// Identifies an Android tablet device.
  /// </summary>
  public sealed class AndroidTabletDeviceIdentifier : AbstractAndroidDeviceIdentifier {
    /// <summary>
    /// Initializes a new instance of this AndroidTabletDeviceIdentifier class.
    /// </summary>
    /// <param name="deviceId">The server-generated device ID attribute.</param>
    public AndroidTabletDeviceIdentifier(String deviceId)
      : base(deviceId) {
    }

    /// <summary>
    /// Double dispatch: the visitor's tablet overload is chosen here, so each subclass must keep
    /// its own override.
    /// </summary>
    public override T Accept<T>(IMobileDeviceIdentifierVisitor<T> mobileDeviceIdentifierVisitor) {
      AssertionHelper.NotNull(mobileDeviceIdentifierVisitor, "mobileDeviceIdentifierVisitor");
      return mobileDeviceIdentifierVisitor.Visit(this);
    }

    /// <summary>
    /// {@inheritDoc}
    /// </summary>
    public override Boolean Equals(IDeviceIdentifier other) {
      // The base check matches any Android identifier with the same ID, so the type test keeps a
      // tablet from equalling a phone that shares that ID.
      return base.Equals(other) && (other is AndroidTabletDeviceIdentifier);
    }

    /// <summary>
    /// {@inheritDoc}
    /// </summary>
    public override String ToString() {
      return "[Android Tablet Device: '" + DeviceId + "']";
    }
  }
}
