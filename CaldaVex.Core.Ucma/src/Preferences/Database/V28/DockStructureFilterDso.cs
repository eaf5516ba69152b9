/*
 * V28 data contract for a dock structure filter, holding its ID and its parent folder's ID. The
 * contract name and namespace fix its serialized element names.
 */
namespace CaldaVex.Core.Ucma.Preferences.Database.V28;

using System.Runtime.Serialization;

[DataContract(Name = "DockStructureFilter", Namespace = "http://schemas.example/preferences/v28/repository")]
internal sealed class DockStructureFilterDso
{
    public DockStructureFilterDso(string id, string parentFolderId)
    {
        this.Id = id;
        this.ParentFolderId = parentFolderId;
    }

    [DataMember]
    public string Id { get; set; }

    [DataMember]
    public string ParentFolderId { get; set; }
}
