namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation
{
  /// <summary>
  /// Updates the state of a private chat.
  /// </summary>
  public sealed class PrivateChatStateUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="PrivateChatStateUpdate"/> type.
    /// </summary>
    /// <param name="state">The state of the private chat.</param>
    public PrivateChatStateUpdate(PrivateChatState state)
    {
      this.State = state;
    }

    /// <summary>
    /// Gets the state of the private chat.
    /// </summary>
    public PrivateChatState State { get; }
  }
}
