namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Preferences
{
  /// <summary>
  /// Chat preferences.
  /// </summary>
  public class ChatPreference
  {
    /// <summary>
    /// Gets or sets the ID of the chat. For a group private chat, this will be the group ID. For private chats, this will be the user`s ID.
    /// </summary>
    public string Id { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the chat is favourite or not.
    /// </summary>
    public bool IsFavorite { get; set; }
  }
}
