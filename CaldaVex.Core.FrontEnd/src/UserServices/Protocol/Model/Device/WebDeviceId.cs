namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Device
{
  /// <summary>
  /// Device ID type for an web device.
  /// </summary>
  public sealed class WebDeviceId
    : IDeviceId
  {
    /// <summary>
    /// The device ID is stored without checks.
    /// </summary>
    public WebDeviceId(string deviceId)
    {
      this.DeviceId = deviceId;
    }

    public string DeviceId { get; }
  }
}
