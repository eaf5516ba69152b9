namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Groups
{
  /// <summary>
  /// Updates whether files may be posted to a group.
  /// </summary>
  public sealed class FilePostableUpdate
    : AbstractGroupUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="FilePostableUpdate"/> type.
    /// </summary>
    /// <param name="isFilePostable">Whether files may be posted to the group.</param>
    public FilePostableUpdate(bool isFilePostable)
    {
      this.IsFilePostable = isFilePostable;
    }

    /// <summary>
    /// Gets whether files may be posted to the group.
    /// </summary>
    public bool IsFilePostable { get; }
  }
}
