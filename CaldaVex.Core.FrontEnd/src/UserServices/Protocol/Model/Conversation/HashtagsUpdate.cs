namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation
{
  using System.Collections.Generic;

  /// <summary>
  /// The changes to the hashtags of a conversation: the updates of each changed hashtag, by name, and the hashtags that are gone.
  /// </summary>
  public sealed class HashtagsUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="HashtagsUpdate"/> type.
    /// </summary>
    /// <param name="updates">The updates of each changed hashtag, by hashtag name.</param>
    /// <param name="removedHashtags">The names of the hashtags no message carries any more.</param>
    public HashtagsUpdate(IDictionary<string, IEnumerable<AbstractHashtagUpdate>> updates, IList<string> removedHashtags)
    {
      this.Updates = updates;
      this.RemovedHashtags = removedHashtags;
    }

    /// <summary>
    /// Gets the updates of each changed hashtag, by hashtag name.
    /// </summary>
    public IDictionary<string, IEnumerable<AbstractHashtagUpdate>> Updates { get; }

    /// <summary>
    /// Gets the names of the hashtags no message carries any more.
    /// </summary>
    public IList<string> RemovedHashtags { get; }
  }
}
