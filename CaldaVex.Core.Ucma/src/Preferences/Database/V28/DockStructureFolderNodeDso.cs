/*
 * V28 data contract for a dock structure folder: its name, its ID, its parent folder's ID and
 * whether it is expanded.
 */
namespace CaldaVex.Core.Ucma.Preferences.Database.V28;

using System.Runtime.Serialization;

[DataContract(Name = "DockStructureFolderNode", Namespace = "http://schemas.example/preferences/v28/repository")]
internal sealed class DockStructureFolderNodeDso
{
    public DockStructureFolderNodeDso(string name, string id, string parentFolderId, bool expanded)
    {
        this.Name = name;
        this.Id = id;
        this.ParentFolderId = parentFolderId;
        this.Expanded = expanded;
    }

    [DataMember]
    public string Name { get; set; }

    [DataMember]
    public string Id { get; set; }

    [DataMember]
    public string ParentFolderId { get; set; }

    /// <summary>
    /// The private setter keeps Expanded fixed after construction for callers, while DataContract
    /// serialization can still assign it when reading.
    /// </summary>
    [DataMember]
    public bool Expanded { get; private set; }
}
