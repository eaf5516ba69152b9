/*
 * Data shape for a dock structure, made of settable sequences of folder nodes, groups, filters and
 * contacts.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.Ucma.Preferences.Database.V28
{
    internal interface IDockStructureDso
    {
        IEnumerable<DockStructureFolderNodeDso> Folders { get; set; }
        IEnumerable<DockStructureGroupDso> Groups { get; set; }
        IEnumerable<DockStructureFilterDso> Filters { get; set; }
        IEnumerable<DockStructureContactDso> Contacts { get; set; }
    }
}
