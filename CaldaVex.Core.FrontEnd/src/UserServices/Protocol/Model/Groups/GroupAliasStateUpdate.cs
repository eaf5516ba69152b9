namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Groups
{
  /// <summary>
  /// Updates the state of the local user's alias in a group.
  /// </summary>
  public sealed class GroupAliasStateUpdate
    : AbstractGroupAliasUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="GroupAliasStateUpdate"/> type.
    /// </summary>
    /// <param name="state">The state of the alias.</param>
    /// <param name="stateChangeReason">The reason of the last state change, if known.</param>
    public GroupAliasStateUpdate(GroupAliasState state, GroupAliasStateChangeReason? stateChangeReason)
    {
      this.State = state;
      this.StateChangeReason = stateChangeReason;
    }

    /// <summary>
    /// Gets the state of the alias.
    /// </summary>
    public GroupAliasState State { get; }

    /// <summary>
    /// Gets the reason of the last state change, if known.
    /// </summary>
    public GroupAliasStateChangeReason? StateChangeReason { get; }
  }
}
