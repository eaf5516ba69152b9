/*
 * Client request to set one named preference on a chat, with the name and value both plain
 * strings.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests
{
  /// <summary>
  /// Set attributes on a chat.
  /// </summary>
  public sealed class SetChatPreferenceRequest
    : BaseClientRequest
  {
    public SetChatPreferenceRequest(int incomingRequestId, string chatId, string preferenceName, string preferenceValue)
      : base(incomingRequestId)
    {
      this.ChatId = chatId;
      this.PreferenceName = preferenceName;
      this.PreferenceValue = preferenceValue;
    }

    public string ChatId { get; }

    public string PreferenceName { get; }

    /// <summary>
    /// The value stays a string, and no parsing or validation happens here.
    /// </summary>
    public string PreferenceValue { get; }
  }
}
