using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors.Dock.V191
 {
    /// <summary>
    /// Represents a folder node in a dock structure in dock v19.1.
    /// </summary>
    public sealed class V191DockStructureFolderNode
     {
        /// <summary>
        /// Gets the name of the folder.
        /// </summary>
        public string Name
        {
            get;
        }

        /// <summary>
        /// Gets the ID of the folder.
        /// </summary>
        public string Id
        {
            get;
        }

        /// <summary>
        /// Gets the parent folder ID of the folder.
        /// </summary>
        public string ParentFolderId
        {
            get;
        }

        /// <summary>
        /// Gets whether the folder is expanded or contracted.
        /// </summary>
        public bool Expanded
        {
            get;
        }

        /// <summary>
        /// Creates a new <see cref="V191DockStructureFolderNode"/> instance.
        /// </summary>
        /// <param name="name">The name of the folder.</param>
        /// <param name="id">The folder of the folder.</param>
        /// <param name="parentFolderId">The parent folder ID of the folder.</param>
        /// <param name="expanded">Whether the folder is expanded.</param>
        /// <exception cref="ArgumentException"><paramref name="name"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException"><paramref name="id"/> is <c>null</c>.</exception>
        public V191DockStructureFolderNode(
            string name,
            string id,
            string parentFolderId,
            bool expanded)
        {
            // The name and ID are required, while a null parent folder ID is allowed.
            AssertionHelper.NotNull(name, "name");
            AssertionHelper.NotNull(id, "id");

            Name = name;
            Id = id;
            ParentFolderId = parentFolderId;
            Expanded = expanded;
        }
    }
}
