namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation
{
  /// <summary>
  /// A participant of a group that a message can mention.
  /// </summary>
  public sealed class SendableMention
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="SendableMention"/> type.
    /// </summary>
    /// <param name="userId">The ID of the user.</param>
    /// <param name="displayName">The display name of the user.</param>
    /// <param name="alias">The alias the user has in the group, if any.</param>
    public SendableMention(string userId, string displayName, string alias)
    {
      this.UserId = userId;
      this.DisplayName = displayName;
      this.Alias = alias;
    }

    /// <summary>
    /// Gets the ID of the user.
    /// </summary>
    public string UserId { get; }

    /// <summary>
    /// Gets the display name of the user.
    /// </summary>
    public string DisplayName { get; }

    /// <summary>
    /// Gets the alias the user has in the group, if any.
    /// </summary>
    public string Alias { get; }
  }
}
