/*
 * Identifies a device by a non-null string ID. Two identifiers are equal only when both are
 * GenericDeviceIdentifier and their IDs match ordinally, case included, so "AbC" and "abc" differ.
 * Accept hands this instance to the visitor's Visit.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Device {

  using CaldaVex.Core.Common.Runtime;
  using CaldaVex.Core.FrontEnd.Mobile;
  using System;

  public sealed class GenericDeviceIdentifier : IMobileDeviceIdentifier, IEquatable<IDeviceIdentifier> {

    /* Constructor */
    public GenericDeviceIdentifier(String deviceId) {
      AssertionHelper.NotNull(deviceId, nameof(deviceId));
      DeviceId = deviceId;
    }

    /* Properties */
    public String DeviceId { get; }

    /* Equals Method */
    public Boolean Equals(IDeviceIdentifier other) => (other as GenericDeviceIdentifier)?.DeviceId.Equals(DeviceId, StringComparison.Ordinal) == true;

    /// <summary>
    /// An obj of another type becomes null here and so compares unequal.
    /// </summary>
    public override Boolean Equals(Object obj) => Equals((IDeviceIdentifier)(obj as GenericDeviceIdentifier));

    /* Accept Method */
    public T Accept<T>(IMobileDeviceIdentifierVisitor<T> mobileDeviceIdentifierVisitor) {
      AssertionHelper.NotNull(mobileDeviceIdentifierVisitor, nameof(mobileDeviceIdentifierVisitor));
      return mobileDeviceIdentifierVisitor.Visit(this);
    }

    /* ToString Method */
    public override String ToString() => $"[Generic Device: DeviceID='{DeviceId}']";

    /* GetHashCode Method */
    public override Int32 GetHashCode() => DeviceId.GetHashCode();
  }
}
