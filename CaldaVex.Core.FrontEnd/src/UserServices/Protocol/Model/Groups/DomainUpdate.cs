namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Groups
{
  /// <summary>
  /// Updates the domain of a group.
  /// </summary>
  public sealed class DomainUpdate
    : AbstractGroupUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="DomainUpdate"/> type.
    /// </summary>
    /// <param name="domain">The domain of the group.</param>
    public DomainUpdate(string domain)
    {
      this.Domain = domain;
    }

    /// <summary>
    /// Gets the domain of the group.
    /// </summary>
    public string Domain { get; }
  }
}
