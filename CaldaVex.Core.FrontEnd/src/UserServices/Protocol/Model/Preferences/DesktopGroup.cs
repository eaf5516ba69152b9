namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Preferences
{
  /// <summary>
  /// A desktop group.
  /// </summary>
  public sealed class DesktopGroup
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="DesktopGroup"/> type.
    /// </summary>
    public DesktopGroup(string id, string name)
    {
      // Neither the ID nor the name is checked; both may be null.
      this.Id = id;
      this.Name = name;
    }

    /// <summary>
    /// Gets the group ID.
    /// </summary>
    public string Id { get; }

    /// <summary>
    /// Gets the group name.
    /// </summary>
    public string Name { get; }
  }
}
