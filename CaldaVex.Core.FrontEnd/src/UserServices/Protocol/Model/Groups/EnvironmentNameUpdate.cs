namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Groups
{
  /// <summary>
  /// Updates the name of the environment a group belongs to.
  /// </summary>
  public sealed class EnvironmentNameUpdate
    : AbstractGroupUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="EnvironmentNameUpdate"/> type.
    /// </summary>
    /// <param name="environmentName">The environment name of the group.</param>
    public EnvironmentNameUpdate(string environmentName)
    {
      this.EnvironmentName = environmentName;
    }

    /// <summary>
    /// Gets the environment name of the group.
    /// </summary>
    public string EnvironmentName { get; }
  }
}
