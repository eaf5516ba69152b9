namespace CaldaVex.Core.Infrastructure.Exchange.Ews
{
    /// <summary>
    /// The well-known folders that can be addressed by name.
    /// </summary>
    internal enum WrappedDistinguishedFolderIdName
    {
        /// <summary>
        /// Inbox.
        /// </summary>
        Inbox,

        /// <summary>
        /// MessageFolderRoot.
        /// </summary>
        MessageFolderRoot,

        /// <summary>
        /// SearchFolders.
        /// </summary>
        SearchFolders,

        /// <summary>
        /// JunkEmail.
        /// </summary>
        JunkEmail
    }
}
