namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty
{
  /// <summary>
  /// Base class for updates of a multiparty chat.
  /// </summary>
  public abstract class AbstractMultipartyChatUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="AbstractMultipartyChatUpdate"/> type.
    /// </summary>
    protected AbstractMultipartyChatUpdate()
    {
    }
  }
}
