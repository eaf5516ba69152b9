namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Groups
{
  /// <summary>
  /// Updates the alias a participant uses in a group.
  /// </summary>
  public sealed class GroupParticipantAliasUpdate
    : AbstractGroupParticipantUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="GroupParticipantAliasUpdate"/> type.
    /// </summary>
    /// <param name="alias">The participant's alias in the group.</param>
    public GroupParticipantAliasUpdate(string alias)
    {
      this.Alias = alias;
    }

    /// <summary>
    /// Gets the participant's alias in the group.
    /// </summary>
    public string Alias { get; }
  }
}
