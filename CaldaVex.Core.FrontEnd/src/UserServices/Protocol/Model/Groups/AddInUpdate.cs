namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Groups
{
  /// <summary>
  /// Updates the add-in of a group.
  /// </summary>
  public sealed class AddInUpdate
    : AbstractGroupUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="AddInUpdate"/> type.
    /// </summary>
    /// <param name="addIn">The add-in of the group.</param>
    public AddInUpdate(string addIn)
    {
      this.AddIn = addIn;
    }

    /// <summary>
    /// Gets the add-in of the group.
    /// </summary>
    public string AddIn { get; }
  }
}
