namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation
{
  /// <summary>
  /// Metadata carrying a short snippet of an unread message's text.
  /// </summary>
  public sealed class MessageSnippetMessageMetadata
    : IUnreadMessageMetadata
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="MessageSnippetMessageMetadata"/> type.
    /// </summary>
    /// <param name="snippet">The snippet of the message text.</param>
    public MessageSnippetMessageMetadata(string snippet)
    {
      this.Snippet = snippet;
    }

    /// <summary>
    /// Gets the snippet of the message text.
    /// </summary>
    public string Snippet { get; }
  }
}
