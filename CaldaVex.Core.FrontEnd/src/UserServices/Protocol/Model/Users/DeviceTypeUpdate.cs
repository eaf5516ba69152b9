namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users
{
  /// <summary>
  /// Update a user's current DeviceType
  /// </summary>
  public sealed class DeviceTypeUpdate
    : AbstractUserUpdate
  {
    /// <summary>
    /// Records the device type the user is now on.
    /// </summary>
    public DeviceTypeUpdate(DeviceType deviceType)
    {
      this.DeviceType = deviceType;
    }

    public DeviceType DeviceType { get; }
  }
}
