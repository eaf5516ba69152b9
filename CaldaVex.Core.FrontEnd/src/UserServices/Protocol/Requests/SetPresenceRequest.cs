using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests
{
  /// <summary>
  /// Sets the presence state of the user.
  /// </summary>
  public sealed class SetPresenceRequest
    : BaseClientRequest
  {
    /// <summary>
    /// Sets the user's presence state.
    /// </summary>
    public SetPresenceRequest(int incomingRequestId, PresenceState state)
      : base(incomingRequestId)
    {
      this.State = state;
    }

    /// <summary>
    /// Gets the presence state.
    /// </summary>
    public PresenceState State { get; }
  }
}
