namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation
{
  /// <summary>
  /// Metadata about an unread message that goes with a push notification, for instance a snippet
  /// of its text.
  /// </summary>
  public interface IUnreadMessageMetadata
  {
  }
}
