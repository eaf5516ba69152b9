namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty
{
  /// <summary>
  /// Base class for updates of one participant of a multiparty chat.
  /// </summary>
  public abstract class AbstractMultipartyChatParticipantUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="AbstractMultipartyChatParticipantUpdate"/> type.
    /// </summary>
    protected AbstractMultipartyChatParticipantUpdate()
    {
    }
  }
}
