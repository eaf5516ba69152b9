/*
 * Push token keyed by a device ID that implements both the protocol-model and the UserServices
 * token interfaces. Unlike GenericDeviceIdentifier, equality ignores case, so "AbC" and "abc" are
 * equal tokens.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Device {

  using CaldaVex.Core.Common.Runtime;
  using CaldaVex.Core.FrontEnd.Mobile;
  using System;

  public sealed class GenericDevicePushToken : IDevicePushToken, UserServices.IDevicePushToken {

    /* Constructor */
    public GenericDevicePushToken(String deviceId) {
      AssertionHelper.NotNull(deviceId, nameof(deviceId));
      DeviceId = deviceId;
    }

    /* Properties */
    public String DeviceId { get; }

    /* Equals Method */
    public Boolean Equals(UserServices.IDevicePushToken other) => (other as GenericDevicePushToken)?.DeviceId.Equals(DeviceId, StringComparison.OrdinalIgnoreCase) == true;

    public override Boolean Equals(Object obj) => Equals((UserServices.IDevicePushToken)(obj as GenericDevicePushToken));

    /* Accept Method */
    public T Accept<T>(IMobileDevicePushTokenVisitor<T> mobileDevicePushTokenVisitor) => 
      mobileDevicePushTokenVisitor.Visit(this);

    /* ToString Method */
    public override String ToString() => $"[Generic Push Token: '{DeviceId}']";

    /* GetHashCode Method */
    public override Int32 GetHashCode() => StringComparer.OrdinalIgnoreCase.GetHashCode(DeviceId);
  }
}
