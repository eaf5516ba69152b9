namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Groups
{
  /// <summary>
  /// Updates the alias the local user uses in a group.
  /// </summary>
  public sealed class GroupAliasUserUpdate
    : AbstractGroupAliasUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="GroupAliasUserUpdate"/> type.
    /// </summary>
    /// <param name="alias">The local user's alias in the group.</param>
    public GroupAliasUserUpdate(string alias)
    {
      this.Alias = alias;
    }

    /// <summary>
    /// Gets the local user's alias in the group.
    /// </summary>
    public string Alias { get; }
  }
}
