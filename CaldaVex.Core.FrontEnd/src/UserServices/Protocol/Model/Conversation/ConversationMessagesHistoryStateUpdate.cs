namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation
{
  /// <summary>
  /// Updates the size and state of the message history a conversation keeps.
  /// </summary>
  public sealed class ConversationMessagesHistoryStateUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="ConversationMessagesHistoryStateUpdate"/> type.
    /// </summary>
    /// <param name="historySize">The number of history messages kept.</param>
    /// <param name="historyState">The state of the history.</param>
    public ConversationMessagesHistoryStateUpdate(int historySize, ConversationMessagesHistoryState historyState)
    {
      this.HistorySize = historySize;
      this.HistoryState = historyState;
    }

    /// <summary>
    /// Gets the number of history messages kept.
    /// </summary>
    public int HistorySize { get; }

    /// <summary>
    /// Gets the state of the history.
    /// </summary>
    public ConversationMessagesHistoryState HistoryState { get; }
  }
}
