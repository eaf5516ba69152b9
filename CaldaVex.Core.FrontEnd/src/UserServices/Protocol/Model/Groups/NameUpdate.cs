namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Groups
{
  /// <summary>
  /// Updates the name of a group.
  /// </summary>
  public sealed class NameUpdate
    : AbstractGroupUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="NameUpdate"/> type.
    /// </summary>
    /// <param name="name">The name of the group.</param>
    public NameUpdate(string name)
    {
      this.Name = name;
    }

    /// <summary>
    /// Gets the name of the group.
    /// </summary>
    public string Name { get; }
  }
}
