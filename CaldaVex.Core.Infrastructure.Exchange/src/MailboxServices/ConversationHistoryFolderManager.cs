namespace CaldaVex.Core.Infrastructure.Exchange.MailboxServices
{
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.Infrastructure.Exchange.Ews;

    /// <summary>
    /// Manages ensuring that the conversation history folder has been created.
    /// </summary>
    internal sealed class ConversationHistoryFolderManager : AbstractFolderManager
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConversationHistoryFolderManager" /> class.
        /// </summary>
        /// <param name="exchangeServicesTypeConverter">The exchange services type convert used to convert internal types to wrapped exchange web service types.</param>
        /// <param name="exchangeWebServiceProxy">The proxy to use to make calls to the Exchange web services.</param>
        /// <param name="operationIdProvider">
        /// The instance to be used to provide opaque operation identifiers for operations against the exchange services.
        /// </param>
        public ConversationHistoryFolderManager(IExchangeServicesTypeConverter exchangeServicesTypeConverter, IWrappedExchangeWebServiceProxy exchangeWebServiceProxy,
                                           IUniqueIdProvider operationIdProvider)
            : base(exchangeServicesTypeConverter, exchangeWebServiceProxy, operationIdProvider)
        {
        }

        /// <summary>
        /// Gets a human-readable description of the folder to be ensured.
        /// </summary>
        protected override string FolderDescription => "conversation history folder";

        /// <summary>
        /// Gets the ID of the folder that is to be the parent of the folder to be ensured.
        /// </summary>
        protected override IWrappedFolderId ParentFolderId => this.ExchangeServicesTypeConverter.GetRootDistinguishedFolderId();

        /// <summary>
        /// Gets a criteria that folders that are candidates to be the one that is desired.
        /// </summary>
        protected override WrappedRestriction FolderSearchRestriction => this.ExchangeServicesTypeConverter.GetWrappedConversationHistoryFolderRestriction();

        /// <summary>
        /// Gets a template folder that can be used to create the folder to be ensured.
        /// </summary>
        protected override WrappedFolder FolderTemplate => this.ExchangeServicesTypeConverter.GetWrappedConversationHistoryFolder();

        /// <summary>
        /// Gets the ID of the folder from the result of a successful find-folder operation.
        /// Implementors of this class should personalize this operation to extract the ID of
        /// a specific folder. The idea is that the EnsureFolderExistsAsync method makes a
        /// request to the Exchange web services to find a folder that matches this instance's
        /// FolderSearchCriteria, and then calls this method to extract the ID from the
        /// returned data.
        /// </summary>
        /// <param name="findResult">The result of the find folder operation.</param>
        /// <returns>The ID of the relevant folder.</returns>
        protected override WrappedFolderId GetFoundFolderId(WrappedFindFolderResponseMessage findResult)
        {
            // Picking the folder out of the find response is delegated to the type converter,
            // which is the same source as the search restriction.
            return this.ExchangeServicesTypeConverter.GetConversationHistoryFolderIdFromFindResponse(findResult);
        }
    }
}
