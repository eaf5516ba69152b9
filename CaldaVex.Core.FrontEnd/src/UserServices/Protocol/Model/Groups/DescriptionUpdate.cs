namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Groups
{
  /// <summary>
  /// Updates the description of a group.
  /// </summary>
  public sealed class DescriptionUpdate
    : AbstractGroupUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="DescriptionUpdate"/> type.
    /// </summary>
    /// <param name="description">The description of the group.</param>
    public DescriptionUpdate(string description)
    {
      this.Description = description;
    }

    /// <summary>
    /// Gets the description of the group.
    /// </summary>
    public string Description { get; }
  }
}
