namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Groups
{
  /// <summary>
  /// Base class for updates of one participant of a group.
  /// </summary>
  public abstract class AbstractGroupParticipantUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="AbstractGroupParticipantUpdate"/> type.
    /// </summary>
    protected AbstractGroupParticipantUpdate()
    {
    }
  }
}
