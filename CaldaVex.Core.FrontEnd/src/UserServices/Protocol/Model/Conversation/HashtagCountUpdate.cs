namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation
{
  /// <summary>
  /// Updates the number of messages of a conversation that carry a hashtag.
  /// </summary>
  public sealed class HashtagCountUpdate
    : AbstractHashtagUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="HashtagCountUpdate"/> type.
    /// </summary>
    /// <param name="count">The number of messages carrying the hashtag.</param>
    public HashtagCountUpdate(int count)
    {
      this.Count = count;
    }

    /// <summary>
    /// Gets the number of messages carrying the hashtag.
    /// </summary>
    public int Count { get; }
  }
}
