using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Preferences
{
  /// <summary>
  /// A folder on the sidebar on the clients.
  /// </summary>
  public sealed class Folder
  {
    /// <summary>
    /// Parent folder ID links folders into a tree; node IDs are its children and are stored
    /// uncopied.
    /// </summary>
    public Folder(string id, string folderName, bool isCollapsed, string parentFolderId, IEnumerable<string> nodeIds)
    {
      this.Id = id;
      this.FolderName = folderName;
      this.IsCollapsed = isCollapsed;
      this.ParentFolderId = parentFolderId;
      // The node sequence is kept as given; lazy sources run again on each read.
      this.NodeIds = nodeIds;
    }

    /// <summary>
    /// Gets the identifier of the folder.
    /// </summary>
    public string Id { get; }

    /// <summary>
    /// Gets the name of the folder.
    /// </summary>
    public string FolderName { get; }

    /// <summary>
    /// Gets a value indicating whether the folder is collapsed or not.
    /// </summary>
    public bool IsCollapsed { get; }

    /// <summary>
    /// Gets the parent folder.
    /// </summary>
    public string ParentFolderId { get; }

    /// <summary>
    /// Gets the child nodes of the folder.
    /// </summary>
    public IEnumerable<string> NodeIds { get; }
  }
}
