/*
 * V28 data contract for a dock structure contact, holding its ID and its parent folder's ID. The
 * contract name and namespace fix its serialized element names.
 */
namespace CaldaVex.Core.Ucma.Preferences.Database.V28;

using System.Runtime.Serialization;

[DataContract(Name = "DockStructureContact", Namespace = "http://schemas.example/preferences/v28/repository")]
internal sealed class DockStructureContactDso
{
    public DockStructureContactDso(string id, string parentFolderId)
    {
        this.Id = id;
        this.ParentFolderId = parentFolderId;
    }

    [DataMember]
    public string Id { get; set; }

    [DataMember]
    public string ParentFolderId { get; set; }
}
