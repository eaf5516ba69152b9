namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users
{
  /// <summary>
  /// Updates the user's agent status.
  /// </summary>
  public sealed class IsAgentUpdate
    : AbstractUserUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="IsAgentUpdate"/> type.
    /// </summary>
    public IsAgentUpdate(bool isAgent)
    {
      // True marks the user as an agent.
      this.IsAgent = isAgent;
    }

    /// <summary>
    /// Gets the update isAgent bool.
    /// </summary>
    public bool IsAgent { get; }
  }
}
