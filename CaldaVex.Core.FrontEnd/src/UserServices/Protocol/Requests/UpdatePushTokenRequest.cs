using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Device;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests
{
  /// <summary>
  /// Update the push token for push notification purposes.
  /// </summary>
  public sealed class UpdatePushTokenRequest
    : BaseClientRequest
  {
    /// <summary>
    /// Replaces the push token of the current device; a null token is accepted.
    /// </summary>
    public UpdatePushTokenRequest(int incomingRequestId, Model.Device.IDevicePushToken devicePushToken)
      : base(incomingRequestId)
    {
      this.DevicePushToken = devicePushToken;
    }

    /// <summary>
    /// Gets the push token.
    /// </summary>
    public Model.Device.IDevicePushToken DevicePushToken { get; }
  }
}
