/*
 * Maps between the model's IDockStructure and the v19.1 storage shape field by field: folders keep
 * name, ID, parent ID and the expanded flag, and contacts keep ID and parent ID. The v19.1 shape
 * has no groups or filters, so reading supplies empty ones and writing leaves them out. Both
 * directions use deferred Select, so the new node objects are built only when the returned
 * sequences are enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Collaboration.Model.Preferences;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors.Dock.V191
 {
    /// <summary>
    /// Provides methods for converting to and from dock structure instances and <see cref="V191DockStructure"/> instances.
    /// </summary>
    internal sealed class V191DockStructureConverter
         : IDockStructureConverter<V191DockStructure>
     {
        /// <inheritdoc />
        public IDockStructure GetDockStructure(V191DockStructure writeableDockStructure)
        {
            // Only the argument itself is checked here; its Folders and Contacts are already
            // non-null because the V191DockStructure constructor asserts both.
            AssertionHelper.NotNull(writeableDockStructure, "writeableDockStructure");

            IEnumerable<DockStructureFolderNode> folders
                = writeableDockStructure.Folders
                    .Select(
                        f =>
                        new DockStructureFolderNode(f.Name, f.Id, f.ParentFolderId, f.Expanded));
            IEnumerable<DockStructureContact> contacts
                = writeableDockStructure.Contacts
                    .Select(c => new DockStructureContact(c.Id, c.ParentFolderId));

            // Groups and filters are passed as empty sequences because the v19.1 shape stores
            // neither.
            return new DockStructure(
                folders,
                Enumerable.Empty<IDockStructureGroup>(),
                Enumerable.Empty<IDockStructureFilter>(),
                contacts);
        }

        /// <inheritdoc />
        public V191DockStructure GetWriteableDockStructure(IDockStructure dockStructure)
        {
            AssertionHelper.NotNull(dockStructure, "dockStructure");

            IEnumerable<V191DockStructureFolderNode> folders
                = dockStructure.Folders
                    .Select(
                        f =>
                        new V191DockStructureFolderNode(
                            f.Name, f.Id, f.ParentFolderId, f.Expanded));
            IEnumerable<V191DockStructureContact> contacts
                = dockStructure.Contacts
                    .Select(c => new V191DockStructureContact(c.Id, c.ParentFolderId));

            // Any groups or filters on dockStructure are not carried into the result; only folders
            // and contacts survive the round trip.
            return new V191DockStructure(folders, contacts);
        }
    }
}
