namespace CaldaVex.Core.Infrastructure.Exchange.Ews
{
    /// <summary>
    /// The traversal of a folder query.
    /// </summary>
    internal enum WrappedFolderQueryTraversal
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
