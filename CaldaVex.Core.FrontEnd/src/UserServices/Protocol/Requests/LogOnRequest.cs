/*
 * Immutable log-on request bundling the authentication token with device identity, push token,
 * starting presence, modality settings and a synchronization ID. The constructor stores each value
 * as given with no validation, so null device, token or authentication values reach the handler
 * unchanged.
 */
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Device;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Modality;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests
{
  /// <summary>
  /// Client`s request for authentication at the service.
  /// </summary>
  public sealed class LogOnRequest
    : BaseClientRequest
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="LogOnRequest"/> type.
    /// </summary>
    public LogOnRequest(int incomingRequestId, IDeviceId deviceId, Model.Device.IDevicePushToken devicePushToken, string authenticationToken, PresenceState presenceState,
      UserConfigurableModalities disabledModalities, long synchronizationId, ClientConfigurableModalities clientUnsupportedModalities)
      : base(incomingRequestId)
    {
      this.DisabledModalities = disabledModalities;
      this.DeviceId = deviceId;
      this.DevicePushToken = devicePushToken;
      this.AuthenticationToken = authenticationToken;
      this.PresenceState = presenceState;
      this.SynchronizationId = synchronizationId;
      this.ClientUnsupportedModalities = clientUnsupportedModalities;
    }

    /// <summary>
    /// Uses the user-configurable modality type. ClientUnsupportedModalities uses the separate
    /// client-configurable type, and the two are never merged here.
    /// </summary>
    public UserConfigurableModalities DisabledModalities { get; }

    public IDeviceId DeviceId { get; }

    public Model.Device.IDevicePushToken DevicePushToken { get; }

    public string AuthenticationToken { get; }

    public PresenceState PresenceState { get; }

    /// <summary>
    /// This is the same long synchronization ID that ChangeSubscriptionRequest,
    /// ResumeSessionRequest and SyncDesktopGroupsRequest carry.
    /// </summary>
    public long SynchronizationId { get; }

    public ClientConfigurableModalities ClientUnsupportedModalities { get; }
  }
}
