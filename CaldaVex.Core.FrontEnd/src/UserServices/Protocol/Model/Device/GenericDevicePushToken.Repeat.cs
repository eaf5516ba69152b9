namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Device
{
  /// <summary>
  /// Push token type for a generic (unknown) device type.
  /// </summary>
  public sealed class GenericDevicePushToken
    : IDevicePushToken
  {
    /// <summary>
    /// The constructor takes a device ID and exposes it as the push token value.
    /// </summary>
    public GenericDevicePushToken(string deviceId)
    {
      this.DeviceId = deviceId;
    }

    public string DeviceId { get; }
  }
}
