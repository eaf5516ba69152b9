using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors.Dock.V191
 {
    /// <summary>
    /// Represents a dock structure in dock v19.1.
    /// </summary>
    public sealed class V191DockStructure
     {
        /// <summary>
        /// Gets the folders.
        /// </summary>
        public IEnumerable<V191DockStructureFolderNode> Folders
        {
            get;
        }

        /// <summary>
        /// Gets the contacts.
        /// </summary>
        public IEnumerable<V191DockStructureContact> Contacts
        {
            get;
        }

        /// <summary>
        /// Creates a new <see cref="V191DockStructure"/> instance.
        /// </summary>
        /// <param name="folders">The folders.</param>
        /// <param name="contacts">The contacts.</param>
        /// <exception cref="ArgumentException"><paramref name="folders"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException"><paramref name="contacts"/> is <c>null</c>.</exception>
        public V191DockStructure(
            IEnumerable<V191DockStructureFolderNode> folders,
            IEnumerable<V191DockStructureContact> contacts)
        {
            // Both collections are required, but they may be empty. An empty dock has no folders
            // and no contacts.
            AssertionHelper.NotNull(folders, "folders");
            AssertionHelper.NotNull(contacts, "contacts");

            // The collections are stored as given and not copied, so they may be evaluated lazily
            // each time they are enumerated.
            Folders = folders;
            Contacts = contacts;
        }
    }
}
