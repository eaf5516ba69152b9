namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation
{
  /// <summary>
  /// Updates when a hashtag was last received in a conversation.
  /// </summary>
  public sealed class HashtagLastReceivedUpdate
    : AbstractHashtagUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="HashtagLastReceivedUpdate"/> type.
    /// </summary>
    /// <param name="lastReceivedTime">The time the hashtag was last received, in milliseconds since the Unix epoch.</param>
    public HashtagLastReceivedUpdate(long lastReceivedTime)
    {
      this.LastReceivedTime = lastReceivedTime;
    }

    /// <summary>
    /// Gets the time the hashtag was last received, in milliseconds since the Unix epoch.
    /// </summary>
    public long LastReceivedTime { get; }
  }
}
