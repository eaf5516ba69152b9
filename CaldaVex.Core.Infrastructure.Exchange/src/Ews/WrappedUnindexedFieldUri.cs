namespace CaldaVex.Core.Infrastructure.Exchange.Ews
{
    /// <summary>
    /// The unindexed fields that can be addressed.
    /// </summary>
    internal enum WrappedUnindexedFieldUri
    {
        /// <summary>
        /// ConversationId.
        /// </summary>
        ConversationId,

        /// <summary>
        /// ConversationPreview.
        /// </summary>
        ConversationPreview,

        /// <summary>
        /// ItemBody.
        /// </summary>
        ItemBody,

        /// <summary>
        /// DateTimeReceived.
        /// </summary>
        DateTimeReceived,

        /// <summary>
        /// FolderClass.
        /// </summary>
        FolderClass,

        /// <summary>
        /// ItemClass.
        /// </summary>
        ItemClass,

        /// <summary>
        /// FolderDisplayName.
        /// </summary>
        FolderDisplayName
    }
}
