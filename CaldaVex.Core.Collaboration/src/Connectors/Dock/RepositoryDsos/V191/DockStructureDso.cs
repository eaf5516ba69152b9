using System.Collections.Generic;
using System.Runtime.Serialization;

using CaldaVex.Core.Collaboration.Connectors.Dock;

namespace CaldaVex.Core.Collaboration.Connectors.Dock.RepositoryDsos.V191
{
  /// <summary>
  /// <para>A dock structure custom serialization-friendly (DSO) version of a created dock structure as a dock structure tree of folders and contacts.</para>
  /// </summary>
  [DataContract(Name = "DockStructure", Namespace = "http://schemas.chatvendor.example/preferences/v191/dockstructure")]
  public sealed class DockStructureDso
  {
    /// <summary>
    /// Constructor to create dock structure objects with list of <see cref="DockStructureFolderNodeDso"/> and list of <see cref="DockStructureContactDso"/>.
    /// </summary>
    /// <param name="folders">
    /// <para>An enumerable collection of <see cref="DockStructureFolderNodeDso"/> that comprise the folder structure for the tree.</para>
    /// </param>
    /// <param name="contacts">
    /// <para>An enumerable collection of <see cref="DockStructureContactDso"/> that represent contacts inside the folder structure.</para>
    /// </param>
    public DockStructureDso(
      IEnumerable<DockStructureFolderNodeDso> folders,
      IEnumerable<DockStructureContactDso> contacts)
    {
      // The sequences are stored without being copied or evaluated. A lazy query such as the
      // Select calls in the writer runs only when the serializer enumerates it, and it runs again
      // on every enumeration.
      this.Folders = folders;
      this.Contacts = contacts;
    }

    /// <summary>
    /// <para>Gets the list of <see cref="DockStructureFolderNodeDso"/> that form the dock structure tree.</para>
    /// </summary>
    [DataMember]
    public IEnumerable<DockStructureFolderNodeDso> Folders { get; set; }
    /// <summary>
    /// <para>Gets the list of <see cref="DockStructureContactDso"/> that represent contacts inside the folder structure.</para>
    /// </summary>
    [DataMember]
    public IEnumerable<DockStructureContactDso> Contacts { get; set; }
  }
}
