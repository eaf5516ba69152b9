using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests
{
  /// <summary>
  /// Sets the state of the conversation history for a given conversation.
  /// </summary>
  public sealed class SetHistoryStateRequest
    : BaseClientRequest
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="SetHistoryStateRequest"/> type.
    /// </summary>
    public SetHistoryStateRequest(int incomingRequestId, string chatId, int historyLength)
      : base(incomingRequestId)
    {
      // Only the chat ID is checked; the history length is stored as given, with no range check
      // for zero or negative values.
      AssertionHelper.NotNull(chatId, nameof(chatId));

      this.ChatId = chatId;
      // Measured in days of lookback, per the property comment.
      this.HistoryLength = historyLength;
    }

    /// <summary>
    /// Gets the relevant chat ID.
    /// </summary>
    public string ChatId { get; }

    /// <summary>
    /// Gets the new number of days used for conversation history lookback.
    /// </summary>
    public int HistoryLength { get; }
  }
}
