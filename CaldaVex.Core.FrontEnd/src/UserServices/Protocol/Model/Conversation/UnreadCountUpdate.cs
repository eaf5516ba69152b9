namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation
{
  using System.Collections.Generic;

  /// <summary>
  /// Updates the unread count of a chat, with what caused the change.
  /// </summary>
  public sealed class UnreadCountUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="UnreadCountUpdate"/> type.
    /// </summary>
    /// <param name="unreadCount">The number of unread messages.</param>
    /// <param name="triggeredWithAlert">Whether a message that alerts the user caused the change.</param>
    /// <param name="matchedFilters">The IDs of the filters the new messages matched.</param>
    /// <param name="unreadCountUpdateReasons">The reasons of the change.</param>
    public UnreadCountUpdate(int unreadCount, bool triggeredWithAlert, IEnumerable<string> matchedFilters, IEnumerable<UnreadCountUpdateReason> unreadCountUpdateReasons)
    {
      this.UnreadCount = unreadCount;
      this.TriggeredWithAlert = triggeredWithAlert;
      this.MatchedFilters = matchedFilters;
      this.UnreadCountUpdateReasons = unreadCountUpdateReasons;
    }

    /// <summary>
    /// Gets the number of unread messages.
    /// </summary>
    public int UnreadCount { get; }

    /// <summary>
    /// Gets whether a message that alerts the user caused the change.
    /// </summary>
    public bool TriggeredWithAlert { get; }

    /// <summary>
    /// Gets the IDs of the filters the new messages matched.
    /// </summary>
    public IEnumerable<string> MatchedFilters { get; }

    /// <summary>
    /// Gets the reasons of the change.
    /// </summary>
    public IEnumerable<UnreadCountUpdateReason> UnreadCountUpdateReasons { get; }
  }
}
