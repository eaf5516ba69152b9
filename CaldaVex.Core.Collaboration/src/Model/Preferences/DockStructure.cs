/*
 * Describes a dock layout as four flat lists: folders, groups, filters and contacts. Nesting is
 * not held in the lists themselves; each folder and each entry names its parent through
 * ParentFolderId, so the hierarchy is expressed only by those parent identifiers matching folder
 * identifiers.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Model.Preferences
{
    public sealed class DockStructure : IDockStructure
    {
        /// <summary>
        /// Each sequence is checked for null and stored as the reference passed in.
        /// </summary>
        public DockStructure(
            IEnumerable<IDockStructureFolderNode> folders,
            IEnumerable<IDockStructureGroup> groups,
            IEnumerable<IDockStructureFilter> filters,
            IEnumerable<IDockStructureContact> contacts) 
        {
            AssertionHelper.NotNull(folders, "folders");
            AssertionHelper.NotNull(groups, "groups");
            AssertionHelper.NotNull(filters, "filters");
            AssertionHelper.NotNull(contacts, "contacts");

            Folders = folders;
            Groups = groups;
            Filters = filters;
            Contacts = contacts;
        }

        public IEnumerable<IDockStructureFolderNode> Folders { get; }

        public IEnumerable<IDockStructureGroup> Groups { get; }

        public IEnumerable<IDockStructureFilter> Filters { get; }

        public IEnumerable<IDockStructureContact> Contacts { get; }
    }
}
