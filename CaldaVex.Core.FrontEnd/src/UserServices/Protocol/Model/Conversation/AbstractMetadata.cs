namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation
{
  /// <summary>
  /// Base class for metadata that goes with an update or a push notification.
  /// </summary>
  public abstract class AbstractMetadata
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="AbstractMetadata"/> type.
    /// </summary>
    protected AbstractMetadata()
    {
    }
  }
}
