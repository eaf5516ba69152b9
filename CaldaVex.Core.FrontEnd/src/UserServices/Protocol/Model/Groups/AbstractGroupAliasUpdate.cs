namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Groups
{
  /// <summary>
  /// Base class for updates of the local user's alias in a group.
  /// </summary>
  public abstract class AbstractGroupAliasUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="AbstractGroupAliasUpdate"/> type.
    /// </summary>
    protected AbstractGroupAliasUpdate()
    {
    }
  }
}
