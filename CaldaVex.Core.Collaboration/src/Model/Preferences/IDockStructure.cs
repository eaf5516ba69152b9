/*
 * Describes the dock as four flat sequences of folders, groups, filters and contacts, and folders
 * nest through each folder's ParentFolderId.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.Collaboration.Model.Preferences
{
    public interface IDockStructure
    {
        IEnumerable<IDockStructureFolderNode> Folders { get; }

        IEnumerable<IDockStructureGroup> Groups { get; }

        IEnumerable<IDockStructureFilter> Filters { get; }

        IEnumerable<IDockStructureContact> Contacts { get; }
    }
}
