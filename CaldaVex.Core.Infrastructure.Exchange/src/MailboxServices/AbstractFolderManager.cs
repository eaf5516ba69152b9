namespace CaldaVex.Core.Infrastructure.Exchange.MailboxServices
{
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.Common.Wcf;
    using CaldaVex.Core.Infrastructure.Exchange.Ews;
    using System;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// Base class for managing a mailbox folder.
    /// </summary>
    internal abstract class AbstractFolderManager : IFolderManager
    {
        /// <summary>
        /// The exchange web service proxy.
        /// </summary>
        private readonly IWrappedExchangeWebServiceProxy exchangeWebServiceProxy;

        /// <summary>
        /// A shared per-service instance of an operation ID generator.
        /// </summary>
        private readonly IUniqueIdProvider operationIdProvider;

        /// <summary>
        /// The ID of the folder that was ensured (or found) to exist.
        /// </summary>
        private volatile IWrappedFolderId folderId;

        /// <summary>
        /// Gets a human-readable description of the folder to be ensured.
        /// </summary>
        protected abstract string FolderDescription
        {
            // Used only inside log and exception messages, so it should read naturally after words
            // like "the" or "find".
            get;
        }

        /// <summary>
        /// Gets the ID of the folder that is to be the parent of the folder to be ensured.
        /// </summary>
        protected abstract IWrappedFolderId ParentFolderId
        {
            get;
        }

        /// <summary>
        /// Gets a criteria that folders that are candidates to be the one that is desired.
        /// </summary>
        protected abstract WrappedRestriction FolderSearchRestriction
        {
            get;
        }

        /// <summary>
        /// Gets a template folder that can be used to create the folder to be ensured.
        /// </summary>
        protected abstract WrappedFolder FolderTemplate
        {
            get;
        }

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
        protected abstract WrappedFolderId GetFoundFolderId(WrappedFindFolderResponseMessage findResult);

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractFolderManager" /> class.
        /// </summary>
        /// <param name="exchangeServicesTypeConverter">Class used to convert from exchange types to wrapped types.</param>
        /// <param name="exchangeWebServiceProxy">The proxy with which to make the requests to the Exchange web services.</param>
        /// <param name="operationIdProvider">
        /// The instance to be used to provide opaque operation identifiers for operations against the exchange services.
        /// </param>
        protected AbstractFolderManager(IExchangeServicesTypeConverter exchangeServicesTypeConverter, IWrappedExchangeWebServiceProxy exchangeWebServiceProxy,
                                        IUniqueIdProvider operationIdProvider)
        {
            AssertionHelper.NotNull(exchangeServicesTypeConverter, "exchangeServicesTypeConverter");
            AssertionHelper.NotNull(exchangeWebServiceProxy, "exchangeWebServiceProxy");
            AssertionHelper.NotNull(operationIdProvider, "operationIdProvider");
            this.ExchangeServicesTypeConverter = exchangeServicesTypeConverter;
            this.exchangeWebServiceProxy = exchangeWebServiceProxy;
            this.operationIdProvider = operationIdProvider;
        }

        /// <summary>
        /// Gets the ID of the folder that was ensured (or found) to exist.
        /// </summary>
        public IWrappedFolderId FolderId
        {
            get
            {
                // The field stays null until EnsureFolderExistsAsync succeeds, so callers must
                // await that first; reading it before then throws instead of returning null.
                if (this.folderId == null)
                {
                    throw new InvalidOperationException("Cannot get the folder ID for the " + this.FolderDescription +
                                                        " as this instance has not yet successfully ensured the folder exists.");
                }

                return this.folderId;
            }
        }

        /// <summary>
        /// Gets the exchange services type converter.
        /// </summary>
        protected IExchangeServicesTypeConverter ExchangeServicesTypeConverter { get; }

        /// <summary>
        /// Ensures the folder exists in exchange.
        /// </summary>
        /// <returns>
        /// A task for this operation.
        /// </returns>
        public async Task EnsureFolderExistsAsync()
        {
            try
            {
                // Finding first avoids relying on the create call's "folder exists" error in the
                // common case where the folder is already there.
                IWrappedFolderId existingFolder = await this.GetExistingFolderAsync();
                if (existingFolder != null)
                {
                    Logger.Info("Found existing {0} with folder ID '{1}'.", this.FolderDescription, (existingFolder as WrappedFolderId)?.Id);
                    this.folderId = existingFolder;
                    return;
                }
            }
            catch (ExchangeRequestException exchangeRequestException)
            {
                // A credentials failure would fail creation in the same way, so it is rethrown;
                // any other find failure falls through to an attempt at creation.
                if (exchangeRequestException.FailureReason == ExchangeRequestFailureReason.Credentials)
                {
                    throw;
                }

                // It's possible the folder doesn't exist, so let's ignore this and try to create the folder anyway.
                Logger.Warn("Failed to find {0} due to an exception.", exchangeRequestException, this.FolderDescription);
            }

            Logger.Verbose("Attempting to create {0} after failing to find an existing {0}.", this.FolderDescription);

            // When the folder was found the method has already returned, so creation only runs
            // after an empty or failed search.
            await this.CreateFolderAsync();
        }

        /// <summary>
        /// Gets the existing folder id, if any.
        /// </summary>
        /// <returns>The task for this operation.</returns>
        private async Task<IWrappedFolderId> GetExistingFolderAsync()
        {
            WrappedFolderResponseShape folderResponseShape = this.ExchangeServicesTypeConverter.GetFolderResponseShape();
            IWrappedFolderId parentFolderId = this.ParentFolderId;
            WrappedRestriction searchCriteria = this.FolderSearchRestriction;

            string operationId = this.operationIdProvider.GetNewUniqueId();
            Logger.Verbose("Attempting to find folder '{0}' by making Exchange services request with operation ID '{1}'.", this.FolderDescription, operationId);

            try
            {
                // A deep traversal searches every level under the parent, not only its direct
                // children, so the folder is found wherever it sits under the root.
                var existingFolderResponse = await this.exchangeWebServiceProxy.FindFoldersAsync(folderResponseShape, WrappedFolderQueryTraversal.Deep,
                    parentFolderId.ToEnumerable(), searchCriteria, operationId);

                // A null response, an empty response list or no first message all read as "not
                // found" and give a null result rather than an error.
                WrappedFindFolderResponseMessage existingFolderResponseMessage = existingFolderResponse?.Response?.FirstOrDefault();
                if (existingFolderResponseMessage?.ResponseClass == WrappedResponseClassType.Error)
                {
                    throw new ExchangeRequestException("Failed to find " + this.FolderDescription + " as an error response was received from the Exchange service.",
                                                       this.ExchangeServicesTypeConverter.ConvertResponseCodeToFailureReason(existingFolderResponseMessage.ResponseCode),
                                                       existingFolderResponse.DiagnosticHeaders, existingFolderResponseMessage.ResponseCode, existingFolderResponseMessage.MessageText,
                                                       existingFolderResponseMessage.MessageXml);
                }

                // Only the first response message is used, because a single parent folder ID is
                // sent.
                return existingFolderResponseMessage == null ? null : this.GetFoundFolderId(existingFolderResponseMessage);
            }
            catch (WcfRequestException wcfException)
            {
                // Transport errors become ExchangeRequestException so EnsureFolderExistsAsync can
                // catch them and still try to create the folder.
                throw new ExchangeRequestException(
                    "Failed to find " + this.FolderDescription + " as there was an error communicating with the Exchange services. See the inner exception for details.",
                    this.ExchangeServicesTypeConverter.ConvertWcfExceptionToFailureReason(wcfException), null, wcfException);
            }
            catch (ObjectDisposedException objectDisposedException)
            {
                // A disposed proxy is turned into InvalidOperationException, which
                // EnsureFolderExistsAsync does not catch, so no creation is attempted.
                throw new InvalidOperationException(
                    "Failed to find " + this.FolderDescription + " as the Exchange services proxy has been disposed. See the inner exception for details.",
                    objectDisposedException);
            }
            catch (TimeoutException timeoutException)
            {
                // Timeouts are reported as an infrastructure failure, which is not the credentials
                // reason, so the caller still goes on to creation.
                throw new ExchangeRequestException("Failed to find " + this.FolderDescription + " as the operation has timed out. See the inner exception for details.",
                                                   ExchangeRequestFailureReason.Infrastructure, null, timeoutException);
            }
        }

        /// <summary>
        /// Creates the folder in exchange.
        /// </summary>
        /// <returns>A task for this operation.</returns>
        private async Task CreateFolderAsync()
        {
            WrappedFolder folderTemplate = this.FolderTemplate;
            IWrappedFolderId parentFolderId = this.ParentFolderId;

            string operationId = this.operationIdProvider.GetNewUniqueId();
            Logger.Verbose("Attempting to create folder '{0}' by making Exchange services request with operation ID '{1}'.", this.FolderDescription, operationId);

            try
            {
                var createdFolderResponseMessages =
                    await this.exchangeWebServiceProxy.CreateFoldersAsync(folderTemplate.ToEnumerable(), parentFolderId, operationId);

                // Unlike the find path, the outer Response is not null-checked here; only the
                // first message is examined because one template was sent.
                var createdFolderResponse = createdFolderResponseMessages.Response.FirstOrDefault();
                if (createdFolderResponse?.ResponseClass == WrappedResponseClassType.Error)
                {
                    // FolderExists means another caller created the folder between our search and
                    // this request, so it is handled as success, not as an error.
                    if (createdFolderResponse.ResponseCode != WrappedResponseCode.FolderExists)
                    {
                        throw new ExchangeRequestException(
                            "Failed to ensure the " + this.FolderDescription + " exists as an error response was received from the Exchange service" +
                            " when attempting to create the " + this.FolderDescription + ".",
                            this.ExchangeServicesTypeConverter.ConvertResponseCodeToFailureReason(createdFolderResponse.ResponseCode),
                            createdFolderResponseMessages.DiagnosticHeaders, createdFolderResponse.ResponseCode, createdFolderResponse.MessageText,
                            createdFolderResponse.MessageXml);
                    }
                    else
                    {
                        // The create response carries no ID in this case, so a second search is
                        // needed; its exceptions propagate rather than leading to another create.
                        var existingFolderId = await this.GetExistingFolderAsync();
                        if (existingFolderId == null)
                        {
                            throw new ExchangeRequestException(
                                "Failed to ensure the " + this.FolderDescription +
                                " exists as searching for the folder yielded no results after a 'folder already exists' response" +
                                " was received from the Exchange service when attempting to create it.", this.ExchangeServicesTypeConverter.ConvertResponseCodeToFailureReason(
                                    createdFolderResponse.ResponseCode),
                                createdFolderResponseMessages.DiagnosticHeaders, createdFolderResponse.ResponseCode, createdFolderResponse.MessageText,
                                createdFolderResponse.MessageXml);
                        }

                        Logger.Info("Found existing {0} with folder ID '{1}'.", this.FolderDescription, (existingFolderId as WrappedFolderId)?.Id);
                        this.folderId = existingFolderId;
                        return;
                    }
                }
                else if (createdFolderResponse == null || !createdFolderResponse.Items.Any())
                {
                    throw new ExchangeRequestException(
                        "Failed to ensure " + this.FolderDescription + " exists by creating a new one as the Exchange service did not return a newly created folder ID.",
                        ExchangeRequestFailureReason.RequestError, createdFolderResponseMessages.DiagnosticHeaders);
                }
                else
                {
                    // Only the first created item is used, matching the single template sent.
                    var createdFolderId = createdFolderResponse.Items.First().FolderId;
                    Logger.Info("Ensured {0} exists by successfully creating new {0} with ID '{1}'.", this.FolderDescription, createdFolderId.Id);
                    this.folderId = createdFolderId;
                }
            }
            catch (WcfRequestException wcfException)
            {
                throw new ExchangeRequestException(
                    "Failed to ensure " + this.FolderDescription + " exists as creating the folder failed due to an error communicating with the Exchange service. See the inner exception for details.",
                    this.ExchangeServicesTypeConverter.ConvertWcfExceptionToFailureReason(wcfException), null, wcfException);
            }
            catch (ObjectDisposedException objectDisposedException)
            {
                throw new InvalidOperationException(
                    "Failed to ensure " + this.FolderDescription +
                    " exists as creating the folder failed due to the Exchange services proxy having been disposed. See the inner exception for details.",
                    objectDisposedException);
            }
            catch (TimeoutException timeoutException)
            {
                throw new ExchangeRequestException(
                    "Failed to ensure " + this.FolderDescription +
                    " exists as creating the folder failed due to the operation timing out. See the inner exception for details.", ExchangeRequestFailureReason.Infrastructure, null,
                    timeoutException);
            }
        }
    }
}
