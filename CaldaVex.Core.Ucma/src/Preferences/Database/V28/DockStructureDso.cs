/*
 * V28 data contract for the whole dock structure, held as four flat collections of folders,
 * groups, filters and contacts. Nesting is expressed by each entry's parent folder ID string
 * rather than by child lists.
 */
namespace CaldaVex.Core.Ucma.Preferences.Database.V28;

using System.Collections.Generic;
using System.Runtime.Serialization;

[DataContract(Name = "DockStructure", Namespace = "http://schemas.example/preferences/v28/repository")]
internal sealed class DockStructureDso : IDockStructureDso
{
    /// <summary>
    /// Stores the given sequences as they are, without copying or null checks; DataContract
    /// deserialization does not run this constructor.
    /// </summary>
    public DockStructureDso(IEnumerable<DockStructureFolderNodeDso> folders, IEnumerable<DockStructureGroupDso> groups,
        IEnumerable<DockStructureFilterDso> filters, IEnumerable<DockStructureContactDso> contacts)
    {
        this.Folders = folders;
        this.Groups = groups;
        this.Filters = filters;
        this.Contacts = contacts;
    }

    [DataMember]
    public IEnumerable<DockStructureFolderNodeDso> Folders { get; set; }

    [DataMember]
    public IEnumerable<DockStructureGroupDso> Groups { get; set; }

    [DataMember]
    public IEnumerable<DockStructureFilterDso> Filters { get; set; }

    [DataMember]
    public IEnumerable<DockStructureContactDso> Contacts { get; set; }
}
