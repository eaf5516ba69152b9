namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty
{
  /// <summary>
  /// Updates the subject of a multiparty chat.
  /// </summary>
  public sealed class MultipartyChatNameUpdate
    : AbstractMultipartyChatUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="MultipartyChatNameUpdate"/> type.
    /// </summary>
    /// <param name="name">The subject of the chat.</param>
    public MultipartyChatNameUpdate(string name)
    {
      this.Name = name;
    }

    /// <summary>
    /// Gets the subject of the chat.
    /// </summary>
    public string Name { get; }
  }
}
