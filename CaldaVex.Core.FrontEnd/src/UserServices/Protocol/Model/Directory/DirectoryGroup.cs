namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Directory
{
  /// <summary>
  /// A group in the directory network.
  /// </summary>
  public sealed class DirectoryGroup
  {
    /// <summary>
    /// Unique Id of the group.
    /// </summary>
    public string GroupId { get; set; }

    /// <summary>
    /// Display name of the group.
    /// </summary>
    public string GroupName { get; set; }

    /// <summary>
    /// Topic of the group.
    /// </summary>
    public string Topic { get; set; }

    /// <summary>
    /// Name of the group originating environment.
    /// </summary>
    public string EnvironmentName { get; set; }
  }
}
