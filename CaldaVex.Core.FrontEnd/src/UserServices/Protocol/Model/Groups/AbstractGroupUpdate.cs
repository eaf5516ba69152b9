namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Groups
{
  /// <summary>
  /// Base class for updates of a group's properties.
  /// </summary>
  public abstract class AbstractGroupUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="AbstractGroupUpdate"/> type.
    /// </summary>
    protected AbstractGroupUpdate()
    {
    }
  }
}
