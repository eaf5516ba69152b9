namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Groups
{
  /// <summary>
  /// Updates the joined state of the local user in a group.
  /// </summary>
  public sealed class JoinedStateUpdate
    : AbstractGroupUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="JoinedStateUpdate"/> type.
    /// </summary>
    /// <param name="joinedState">The joined state of the local user.</param>
    public JoinedStateUpdate(JoinedState joinedState)
    {
      this.JoinedState = joinedState;
    }

    /// <summary>
    /// Gets the joined state of the local user.
    /// </summary>
    public JoinedState JoinedState { get; }
  }
}
