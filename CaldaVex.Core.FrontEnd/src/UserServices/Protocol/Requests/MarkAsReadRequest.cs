using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests
{
  /// <summary>
  /// Marks chats as read.
  /// </summary>
  public sealed class MarkAsReadRequest
    : BaseClientRequest
  {
    /// <summary>
    /// Each key is a chat ID and its value is the last message ID read there; one entry per chat.
    /// </summary>
    public MarkAsReadRequest(int incomingRequestId, IDictionary<string, long> lastReadMessageIdsByChatId)
      : base(incomingRequestId)
    {
      this.LastReadMessageIdsByChatId = lastReadMessageIdsByChatId;
    }

    /// <summary>
    /// Gets the dictionary of lastReadMessageIds, keyed on chatID.
    /// </summary>
    public IDictionary<string, long> LastReadMessageIdsByChatId { get; }
  }
}
