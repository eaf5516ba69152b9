using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors.Dock.V191
 {
    /// <summary>
    /// Represents a contact in a dock structure in dock v19.1.
    /// </summary>
    public sealed class V191DockStructureContact
     {
        /// <summary>
        /// Gets the ID of the contact.
        /// </summary>
        public string Id
        {
            get;
        }

        /// <summary>
        /// Gets the parent folder ID of the contact.
        /// </summary>
        public string ParentFolderId
        {
            get;
        }

        /// <summary>
        /// Creates a new <see cref="V191DockStructureContact"/> instance.
        /// </summary>
        /// <param name="id">The ID of the contact.</param>
        /// <param name="parentFolderId">The parent folder ID of the contact.</param>
        /// <exception cref="ArgumentException"><paramref name="id"/> is <c>null</c>.</exception>
        public V191DockStructureContact(string id, string parentFolderId)
        {
            // Only the ID is required. A null parent folder ID is allowed and is kept as is.
            AssertionHelper.NotNull(id, "id");

            Id = id;
            ParentFolderId = parentFolderId;
        }
    }
}
