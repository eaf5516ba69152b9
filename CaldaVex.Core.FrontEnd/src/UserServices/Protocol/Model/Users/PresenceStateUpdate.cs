namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users
{
  /// <summary>
  /// Update presence state of a user.
  /// </summary>
  public sealed class PresenceStateUpdate
    : AbstractUserUpdate
  {
    /// <summary>
    /// Stores the new presence state.
    /// </summary>
    public PresenceStateUpdate(PresenceState presenceState)
    {
      this.PresenceState = presenceState;
    }

    public PresenceState PresenceState { get; }
  }
}
