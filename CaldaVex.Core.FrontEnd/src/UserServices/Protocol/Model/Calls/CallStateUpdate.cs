namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Calls
{
  using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;

  /// <summary>
  /// Updates the state of a voice call, with the chat it belongs to and the reason it ended.
  /// </summary>
  public sealed class CallStateUpdate
    : AbstractCallUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="CallStateUpdate"/> type.
    /// </summary>
    /// <param name="callId">The ID of the call.</param>
    /// <param name="chatId">The ID of the chat the call belongs to.</param>
    /// <param name="chatType">The type of the chat the call belongs to.</param>
    /// <param name="newState">The new state of the call.</param>
    /// <param name="updateReason">The reason the call ended, or null while it has not ended.</param>
    public CallStateUpdate(string callId, string chatId, ChatType chatType, CallState newState, CallTerminationReason? updateReason)
      : base(callId)
    {
      this.ChatId = chatId;
      this.ChatType = chatType;
      this.NewState = newState;
      this.UpdateReason = updateReason;
    }

    /// <summary>
    /// Gets the ID of the chat the call belongs to.
    /// </summary>
    public string ChatId { get; }

    /// <summary>
    /// Gets the type of the chat the call belongs to.
    /// </summary>
    public ChatType ChatType { get; }

    /// <summary>
    /// Gets the new state of the call.
    /// </summary>
    public CallState NewState { get; }

    /// <summary>
    /// Gets the reason the call ended, or null while it has not ended.
    /// </summary>
    public CallTerminationReason? UpdateReason { get; }
  }
}
