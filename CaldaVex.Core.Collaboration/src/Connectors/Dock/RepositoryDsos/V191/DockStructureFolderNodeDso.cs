using System;
using System.Runtime.Serialization;

using CaldaVex.Core.Collaboration.Connectors.Dock;

namespace CaldaVex.Core.Collaboration.Connectors.Dock.RepositoryDsos.V191
{
  /// <summary>
  /// <para>A dock structure custom serialization-friendly (DSO) version of a single folder item inside a dock structure.</para>
  /// </summary>
  [DataContract(Name = "DockStructureFolderNode", Namespace = "http://schemas.chatvendor.example/preferences/v191/dockstructure")]
  public sealed class DockStructureFolderNodeDso
  {
    /// <summary>
    /// <para>Constructor to create dock structure objects with a dock structure folder's <see cref="Name"/>, <see cref="Id"/>, <see cref="ParentFolderId"/>, and <see cref="Expanded"/>.</para>
    /// </summary>
    /// <param name="name">
    /// <para>The display name for this group.</para>
    /// </param>
    /// <param name="id">
    /// <para>The unique ID of this node.</para>
    /// </param>
    /// <param name="parentFolderId">
    /// <para>
    /// The node ID of the parent <see cref="DockStructureFolderNodeDso"/> of this node in the tree.
    /// </para>
    /// </param>
    /// <param name="expanded">
    /// <para>True if this group is expanded, or false if it is collapsed.</para>
    /// </param>
    public DockStructureFolderNodeDso(
      String name,
      String id,
      String parentFolderId,
      Boolean expanded)
    {
      // No arguments are validated. The ParentFolderId property comment treats a null parent as
      // marking the root node.
      this.Name = name;
      this.Id = id;
      this.ParentFolderId = parentFolderId;
      this.Expanded = expanded;
    }

    /// <summary>
    /// <para>Gets the display name for this group</para>
    /// </summary>
    [DataMember]
    public String Name { get; set; }
    /// <summary>
    /// <para>Gets the unique ID of this node.</para>
    /// </summary>
    [DataMember]
    public String Id { get; set; }
    /// <summary>
    /// <para>Gets the node ID of the parent <see cref="DockStructureFolderNodeDso"/> of this node in the tree.</para>
    /// <para>If this is null, then this node is the root node.</para>
    /// </summary>
    [DataMember]
    public String ParentFolderId { get; set; }
    /// <summary>
    /// <para>Gets whether or not this row is expanded or collapsed.</para>
    /// </summary>
    [DataMember]
    public Boolean Expanded { get; private set; }
  }
}
