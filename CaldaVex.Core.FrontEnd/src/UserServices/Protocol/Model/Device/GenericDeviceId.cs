namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Device
{
  /// <summary>
  /// Device ID type for an unknown device type.
  /// </summary>
  public sealed class GenericDeviceId
    : IDeviceId
  {
    /// <summary>
    /// Used when the device type is unknown; the ID is stored without checks.
    /// </summary>
    public GenericDeviceId(string deviceId)
    {
      this.DeviceId = deviceId;
    }

    public string DeviceId { get; }
  }
}
