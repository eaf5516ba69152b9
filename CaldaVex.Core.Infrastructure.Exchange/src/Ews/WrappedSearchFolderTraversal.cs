namespace CaldaVex.Core.Infrastructure.Exchange.Ews
{
    /// <summary>
    /// The traversal of a search folder.
    /// </summary>
    internal enum WrappedSearchFolderTraversal
    {
        /// <summary>
        /// Shallow.
        /// </summary>
        Shallow,

        /// <summary>
        /// Deep.
        /// </summary>
        Deep
    }
}
