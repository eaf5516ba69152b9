using System;
using System.Runtime.Serialization;

using CaldaVex.Core.Collaboration.Connectors.Dock;

namespace CaldaVex.Core.Collaboration.Connectors.Dock.RepositoryDsos.V191
{
  /// <summary>
  /// <para>A dock structure custom serialization-friendly (DSO) version of a contact item inside a dock structure.</para>
  /// </summary>
  [DataContract(Name = "DockStructureContact", Namespace = "http://schemas.chatvendor.example/preferences/v191/dockstructure")]
  public sealed class DockStructureContactDso
  {
    /// <summary>
    /// <para>Constructor to create dock structure objects with a dock structure contact's <see cref="Id"/> and <see cref="ParentFolderId"/>.</para>
    /// </summary>
    /// <param name="id">
    /// <para>The ID of the contact that this hierarchy node represents.</para>
    /// </param>
    /// <param name="parentFolderId">
    /// <para>The node ID of the parent folder of this contact in the dock structure tree.</para>
    /// </param>
    public DockStructureContactDso(
      String id,
      String parentFolderId)
    {
      // No arguments are validated, so a contact can be stored with a null ID or null parent
      // folder ID.
      this.Id = id;
      this.ParentFolderId = parentFolderId;
    }

    /// <summary>
    /// <para>Gets the ID of the contact that this hierarchy node represents.</para>
    /// </summary>
    [DataMember]
    public String Id { get; set; }
    /// <summary>
    /// <para>Gets the node ID of the parent folder of this contact in the dock structure tree.</para>
    /// </summary>
    [DataMember]
    public String ParentFolderId { get; set; }
  }
}
