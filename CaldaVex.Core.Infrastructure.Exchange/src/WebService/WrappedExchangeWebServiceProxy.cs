/*
 * Wraps a generated WCF client for Exchange Web Services (EWS) behind methods that take and return
 * wrapped types, converting arguments with ToExchange and responses with ToWrapped. A caller
 * constructs it, calls Initialize once to build the client for one URL and mailbox, and then
 * issues operations. Every call goes through ExecuteExchangeOperationAsync, where the headers
 * strategy wraps the authentication strategy, which wraps the actual client call, and the
 * operation monitor awaits the result. Each result comes back as an ExchangeResponse that also
 * carries diagnostic headers. Dispose closes the client, or aborts it if closing is not possible,
 * and releases it only once.
 */
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Monitoring;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Wcf;
using CaldaVex.Core.Infrastructure.Exchange.Ews;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;
using CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference;

namespace CaldaVex.Core.Infrastructure.Exchange.WebService
{
    internal sealed class WrappedExchangeWebServiceProxy : IWrappedExchangeWebServiceProxy
    {
        /// <summary>
        /// int.MaxValue milliseconds is about 24.8 days; AssertTimeoutInRange accepts this value
        /// but rejects anything longer.
        /// </summary>
        private static readonly TimeSpan MaxTimeout = TimeSpan.FromMilliseconds(int.MaxValue);
        /// <summary>
        /// The two default timeouts apply only through the three-argument constructor: two minutes
        /// to open the channel and one minute for each send.
        /// </summary>
        private static readonly TimeSpan DefaultOpenTimeout = TimeSpan.FromMinutes(2);
        private static readonly TimeSpan DefaultSendTimeout = TimeSpan.FromMinutes(1);
        private readonly TimeSpan openTimeout;
        private readonly TimeSpan sendTimeout;
        /// <summary>
        /// Supplies the ImpersonationType passed as the first argument of every EWS call, and wraps
        /// every call through ExecuteAsync. Initialize prepares it with both the mailbox address
        /// and the service URL.
        /// </summary>
        private readonly IExchangeWebServicesAuthenticationStrategy exchanageServicesAuthenticationStrategy;
        /// <summary>
        /// Acts as the outer wrapper around the authentication-wrapped call in
        /// ExecuteExchangeOperationAsync and receives the operationId. Initialize prepares it with
        /// the mailbox address only.
        /// </summary>
        private readonly IExchangeWebServicesHeadersStrategy exchangeServicesHeadersStrategy;
        private readonly IOperationMonitor operationMonitor;
        /// <summary>
        /// Checked at the start of Initialize and of the folder and item operations. Dispose only
        /// proceeds when TrySet succeeds, so teardown is not repeated.
        /// </summary>
        private readonly DisposalFlag disposalFlag = new DisposalFlag("Wrapped Exchange Service reference");
        /// <summary>
        /// Version header sent with the folder and item operations (empty, get, create, find,
        /// delete).
        /// </summary>
        private readonly RequestServerVersion requestServerVersion = new RequestServerVersion { Version = ExchangeVersionType.Exchange2010_SP2 };
        /// <summary>
        /// A separate, newer version header used only by the three instant-messaging contact-list
        /// operations.
        /// </summary>
        private readonly RequestServerVersion requestServerVersionContactOperations = new RequestServerVersion { Version = ExchangeVersionType.Exchange2013 };
        /// <summary>
        /// Stays null until Initialize runs. Initialize refuses to run a second time once this is
        /// set, and Dispose skips teardown while it is still null.
        /// </summary>
        private ExchangeServicePortTypeClient ewsServiceClient;

        /// <summary>
        /// Chains to the full constructor with the default open and send timeouts, so the same
        /// validation applies.
        /// </summary>
        public WrappedExchangeWebServiceProxy(
            IExchangeWebServicesAuthenticationStrategy exchanageServicesAuthenticationStrategy,
            IExchangeWebServicesHeadersStrategy exchangeServicesHeadersStrategy,
            IOperationMonitor operationMonitor)
            : this(exchanageServicesAuthenticationStrategy, exchangeServicesHeadersStrategy, operationMonitor, DefaultOpenTimeout, DefaultSendTimeout)
        { }

        /// <summary>
        /// Rejects null collaborators, and rejects timeouts outside the range greater than zero and
        /// no more than MaxTimeout. No network work happens here; the client is only built in
        /// Initialize.
        /// </summary>
        public WrappedExchangeWebServiceProxy(
            IExchangeWebServicesAuthenticationStrategy exchanageServicesAuthenticationStrategy,
            IExchangeWebServicesHeadersStrategy exchangeServicesHeadersStrategy,
            IOperationMonitor operationMonitor,
            TimeSpan openTimeout,
            TimeSpan sendTimeout)
        {
            AssertionHelper.NotNull(exchanageServicesAuthenticationStrategy, "exchanageServicesAuthenticationStrategy");
            AssertionHelper.NotNull(exchangeServicesHeadersStrategy, "exchangeServicesHeadersStrategy");
            AssertionHelper.NotNull(operationMonitor, "operationMonitor");
            // For example, TimeSpan.Zero or a negative span throws ArgumentOutOfRangeException
            // here, while 30 seconds is accepted.
            AssertTimeoutInRange(openTimeout, "openTimeout");
            AssertTimeoutInRange(sendTimeout, "sendTimeout");


            this.exchanageServicesAuthenticationStrategy = exchanageServicesAuthenticationStrategy;
            this.exchangeServicesHeadersStrategy = exchangeServicesHeadersStrategy;
            this.operationMonitor = operationMonitor;
            this.openTimeout = openTimeout;
            this.sendTimeout = sendTimeout;
        }

        /// <summary>
        /// Must be called once, before any operation, because every operation uses
        /// ewsServiceClient. A second call throws even if the first call failed after the client
        /// was assigned.
        /// </summary>
        public void Initialize(string emailAddress, string exchangeWebServiceAbsoluteUrl)
        {
            disposalFlag.AssertNotDisposed("Unable to initialize EWS as the instance has been disposed.");

            if (ewsServiceClient != null)
            {
                throw new InvalidOperationException("EWS Service Client has already been initialized.");
            }

            // Parsing the URL first means a string that is not an absolute URI throws before any
            // field is assigned.
            var ewsUri = new Uri(exchangeWebServiceAbsoluteUrl);
            // Uri.Scheme is normalized to lower case, so an ordinal comparison with "https"
            // matches any casing in the input. HTTPS endpoints get transport security with Windows
            // authentication; any other scheme is sent with no security mode.
            var httpsSecurity = String.Equals(ewsUri.Scheme, Uri.UriSchemeHttps, StringComparison.Ordinal) ?
                                new BasicHttpSecurity
                                {
                                    Mode = BasicHttpSecurityMode.Transport,
                                    Transport = new HttpTransportSecurity
                                    {
                                        ClientCredentialType = HttpClientCredentialType.Windows
                                    }
                                } :
                                new BasicHttpSecurity { Mode = BasicHttpSecurityMode.None };

            // MaxReceivedMessageSize is raised to int.MaxValue so large EWS responses are not
            // rejected by the binding's default size limit. The constructor's open and send
            // timeouts are applied to the binding here.
            ewsServiceClient = new ExchangeServicePortTypeClient(new BasicHttpBinding { Security = httpsSecurity, MaxReceivedMessageSize = int.MaxValue, OpenTimeout = openTimeout, SendTimeout = sendTimeout }, new EndpointAddress(exchangeWebServiceAbsoluteUrl));
            // The strategies are initialized after the client exists. If one of them throws,
            // ewsServiceClient is already set, and a later Initialize call then fails with
            // InvalidOperationException.
            exchanageServicesAuthenticationStrategy.Initialize(emailAddress, exchangeWebServiceAbsoluteUrl);
            exchangeServicesHeadersStrategy.Initialize(emailAddress);
            // Uses the Windows identity of the running process. This is what the Windows client
            // credential type presents on HTTPS endpoints.
            ewsServiceClient.ClientCredentials.Windows.ClientCredential = System.Net.CredentialCache.DefaultNetworkCredentials;
        }

        /// <summary>
        /// Safe to call more than once, and also when Initialize was never called. It does not
        /// clear ewsServiceClient.
        /// </summary>
        public void Dispose()
        {
            if (!disposalFlag.TrySet())
            {
                return;
            }

            // A client was never built, so there is nothing to close.
            if (ewsServiceClient == null)
            {
                return;
            }

            try
            {
                // A faulted channel cannot be closed gracefully, so it is aborted directly.
                if (ewsServiceClient.State == CommunicationState.Faulted)
                {
                    ewsServiceClient.Abort();
                }
                else
                {
                    // Close performs a graceful shutdown and can throw; both exception types
                    // caught below fall back to Abort so the channel is still released.
                    ewsServiceClient.Close();
                }
            }
            catch (CommunicationException)
            {
                ewsServiceClient.Abort();
            }
            catch (TimeoutException)
            {
                ewsServiceClient.Abort();
            }
        }
        /// <summary>
        /// Sends a single folder id with DeleteSubFolders set, so subfolders are removed as well as
        /// items. Each response message is converted with ToWrapped and then copied field by field
        /// into a WrappedEmptyFolderResponseMessage. The response path is read without null checks.
        /// </summary>
        public async Task<ExchangeResponse<IEnumerable<WrappedEmptyFolderResponseMessage>>> EmptyFolderAsync(IWrappedFolderId folderId, string operationId)
        {
            AssertionHelper.NotNull(folderId, "folderId");

            disposalFlag.AssertNotDisposed("Unable to empty folder as this instance has been disposed.");

            // The request lambda runs later, inside the strategies, and reads ewsServiceClient and
            // the impersonation type at that point.
            var result = await ExecuteExchangeOperationAsync(operationId, () => ewsServiceClient.EmptyFolderAsync(exchanageServicesAuthenticationStrategy.ImpersonationType, null, requestServerVersion, new EmptyFolderType { FolderIds = new[] { folderId.ToExchange() }, DeleteSubFolders = true }))
                                      .ConfigureAwait(continueOnCapturedContext: false);
            return new ExchangeResponse<IEnumerable<WrappedEmptyFolderResponseMessage>>(result.Response.EmptyFolderResponse1.ResponseMessages.Items.Select(m => m.ToWrapped())
                                                                                                                                               .Select(m => new WrappedEmptyFolderResponseMessage { MessageText = m.MessageText, MessageXml = m.MessageXml, ResponseClass = m.ResponseClass, ResponseCode = m.ResponseCode })
                                                                                                                                               .ToList(),
                                                                                        result.DiagnosticHeaders);
        }

        /// <summary>
        /// Fetches the given item ids using the requested shape, and asks for timestamps at
        /// millisecond precision. Every argument except operationId must be non-null.
        /// </summary>
        public async Task<ExchangeResponse<IEnumerable<WrappedItemsResponseMessage<WrappedMessageItem>>>> GetItemsAsync(IEnumerable<WrappedBaseItemId> itemIds, WrappedItemResponseShape shape, string operationId)
        {
            AssertionHelper.NotNull(itemIds, "itemIds");
            AssertionHelper.NotNull(shape, "shape");

            disposalFlag.AssertNotDisposed("Unable to get items as this instance has been disposed.");

            // ToArray converts every id before the request is sent, so a conversion failure
            // surfaces before the monitored call.
            var exchangeItemIds = itemIds.Select(itemId => itemId.ToExchange()).ToArray();

            var exchangeItemResponseShape = shape.ToExchange();
            var result = await ExecuteExchangeOperationAsync(operationId, () => ewsServiceClient.GetItemAsync(exchanageServicesAuthenticationStrategy.ImpersonationType, null, requestServerVersion, null, DateTimePrecisionType.Milliseconds, null, new GetItemType { ItemIds = exchangeItemIds, ItemShape = exchangeItemResponseShape }))
                               .ConfigureAwait(continueOnCapturedContext: false);

            // Any missing level in the response chain yields null. Items that are not
            // ItemInfoResponseMessageType are dropped, and an empty Items array gives an empty
            // result rather than an exception.
            var items = result?.Response?.GetItemResponse1?.ResponseMessages?.Items?.OfType<ItemInfoResponseMessageType>();

            if (items == null)
            {
                throw new WrappedExchangeOperationException("Failed to get items from exchange as the exchange web services responded with an unexpected result.");
            }

            // ToList materializes the converted messages so callers can enumerate them repeatedly
            // without converting again.
            return new ExchangeResponse<IEnumerable<WrappedItemsResponseMessage<WrappedMessageItem>>>(items.Select(m => m.ToWrapped()).ToList(), result.DiagnosticHeaders);
        }

        /// <summary>
        /// Creates one message item in the target folder with the given disposition. Only the first
        /// item-info response message is returned.
        /// </summary>
        public async Task<ExchangeResponse<WrappedItemsResponseMessage<WrappedMessageItem>>> CreateItemAsync(WrappedMessageDisposition wrappedMessageDisposition, IWrappedFolderId targetFolderId, WrappedMessageItem wrappedMessageItem, string operationId)
        {
            AssertionHelper.NotNull(targetFolderId, "targetFolderId");
            AssertionHelper.NotNull(wrappedMessageItem, "wrappedMessageItem");

            disposalFlag.AssertNotDisposed("Unable to create item as the instance has been disposed.");

            // MessageDispositionSpecified must be true; otherwise the XML serializer omits
            // MessageDisposition from the request.
            var result = await ExecuteExchangeOperationAsync(operationId,
                                                             () => ewsServiceClient.CreateItemAsync(exchanageServicesAuthenticationStrategy.ImpersonationType,
                                                                                                    null,
                                                                                                    requestServerVersion,
                                                                                                    null,
                                                                                                    new CreateItemType
                                                                                                    {
                                                                                                        MessageDisposition = wrappedMessageDisposition.ToExchange(),
                                                                                                        MessageDispositionSpecified = true,
                                                                                                        SavedItemFolderId = new TargetFolderIdType { Item = targetFolderId.ToExchange() },
                                                                                                        Items = new NonEmptyArrayOfAllItemsType { Items = new[] { wrappedMessageItem.ToExchange() } }
                                                                                                    })).ConfigureAwait(continueOnCapturedContext: false);
            // Only the first ItemInfoResponseMessageType is used. A null chain, or no message of
            // that type, leads to the exception below.
            var itemInfoResponseMessage = result?.Response?.CreateItemResponse1?.ResponseMessages?.Items?.OfType<ItemInfoResponseMessageType>().FirstOrDefault();
            if (itemInfoResponseMessage == null)
            {
                throw new WrappedExchangeOperationException(
                    "Failed to create an item in exchange as the exchange web services responded with an unexpected result.");
            }
            return new ExchangeResponse<WrappedItemsResponseMessage<WrappedMessageItem>>(itemInfoResponseMessage.ToWrapped(),
                result.DiagnosticHeaders);

        }

        /// <summary>
        /// Searches the given parent folders with a restriction, a paged view and a sort order, and
        /// asks for timestamps at second precision. All arguments except operationId must be
        /// non-null, although sortOrder may be empty.
        /// </summary>
        public async Task<ExchangeResponse<IEnumerable<WrappedFindItemResponseMessage>>> FindItemsAsync(WrappedItemResponseShape itemResponseShape, IEnumerable<IWrappedFolderId> parentFolderIds, WrappedRestriction restriction, WrappedIndexedPageView pageView, IEnumerable<WrappedFieldOrder> sortOrder, string operationId)
        {
            AssertionHelper.NotNull(itemResponseShape, "itemResponseShape");
            AssertionHelper.NotNull(parentFolderIds, "parentFolderIds");
            AssertionHelper.NotNull(restriction, "restriction");
            AssertionHelper.NotNull(pageView, "pageView");
            AssertionHelper.NotNull(sortOrder, "sortOrder");

            disposalFlag.AssertNotDisposed("Unable to find items as this instance has been disposed.");

            // The whole request is converted before the call. Each sort entry maps its field and
            // its direction separately into a FieldOrderType.
            var findRequest = new FindItemType
            {
                ItemShape = itemResponseShape.ToExchange(),
                ParentFolderIds = parentFolderIds.Select(folderId => folderId.ToExchange()).ToArray(),
                Restriction = restriction.ToExchange(),
                Item = pageView.ToExchange(),
                SortOrder = sortOrder.Select(o => new FieldOrderType { Item = o.Item.ToExchange(), Order = o.Order.ToExchange() }).ToArray()
            };

            var result = await ExecuteExchangeOperationAsync(operationId, () => ewsServiceClient.FindItemAsync(exchanageServicesAuthenticationStrategy.ImpersonationType, null, requestServerVersion, null, DateTimePrecisionType.Seconds, null, findRequest)).ConfigureAwait(continueOnCapturedContext: false);

            // Only a null result is rejected here; per-message shapes are handled by
            // WrapFindItemResponseMessage.
            if (result == null)
            {
                throw new WrappedExchangeOperationException("Failed to find items from exchange as the exchange web services responded with an unexpected result.");
            }

            return new ExchangeResponse<IEnumerable<WrappedFindItemResponseMessage>>(WrapFindItemAsyncResult(result.Response), result.DiagnosticHeaders);
        }

        /// <summary>
        /// Creates all the given folders under one parent in a single request. Only folder-info
        /// response messages are returned, one per created folder as the server reports it.
        /// </summary>
        public async Task<ExchangeResponse<IEnumerable<WrappedItemInfoResponseMessage<WrappedFolder>>>> CreateFoldersAsync(IEnumerable<WrappedFolder> folders, IWrappedFolderId parentFolderId, string operationId)
        {
            AssertionHelper.NotNull(folders, "folders");
            AssertionHelper.NotNull(parentFolderId, "parentFolderId");

            disposalFlag.AssertNotDisposed("Unable to create folders as this instance has been disposed.");

            var createFolderType = new CreateFolderType
            {
                Folders = folders.Select(f => f.ToExchange()).ToArray(),
                ParentFolderId = new TargetFolderIdType { Item = parentFolderId.ToExchange() }
            };

            var result = await ExecuteExchangeOperationAsync(operationId, () => ewsServiceClient.CreateFolderAsync(exchanageServicesAuthenticationStrategy.ImpersonationType, null, requestServerVersion, null, createFolderType))
                               .ConfigureAwait(continueOnCapturedContext: false);

            // Response messages of any other type are filtered out by OfType.
            return new ExchangeResponse<IEnumerable<WrappedItemInfoResponseMessage<WrappedFolder>>>(result.Response.CreateFolderResponse1.ResponseMessages.Items
                                                                                                                                             .OfType<FolderInfoResponseMessageType>()
                                                                                                                                             .Select(m => m.ToWrapped())
                                                                                                                                             .ToList(), result.DiagnosticHeaders);
        }

        /// <summary>
        /// Finds folders under the given parents using a traversal mode and a restriction.
        /// traversalType is a value type and is converted without a null check.
        /// </summary>
        public async Task<ExchangeResponse<IEnumerable<WrappedFindFolderResponseMessage>>> FindFoldersAsync(WrappedFolderResponseShape folderResponseShape, WrappedFolderQueryTraversal traversalType, IEnumerable<IWrappedFolderId> parentFolderIds, WrappedRestriction restriction, string operationId)
        {
            AssertionHelper.NotNull(folderResponseShape, "folderResponseShape");
            AssertionHelper.NotNull(parentFolderIds, "parentFolderIds");
            AssertionHelper.NotNull(restriction, "restriction");

            disposalFlag.AssertNotDisposed("Unable to find folders as this instance has been disposed.");

            var findFolderType = new FindFolderType
            {
                FolderShape = folderResponseShape.ToExchange(),
                ParentFolderIds = parentFolderIds.Select(id => id.ToExchange()).ToArray(),
                Restriction = restriction.ToExchange(),
                Traversal = traversalType.ToExchange()
            };

            var result = await ExecuteExchangeOperationAsync(operationId, () => ewsServiceClient.FindFolderAsync(exchanageServicesAuthenticationStrategy.ImpersonationType, null, requestServerVersion, null, null, findFolderType))
                               .ConfigureAwait(continueOnCapturedContext: false);

            // No ToList is applied here, so ToWrapped runs again each time the returned sequence
            // is enumerated.
            return new ExchangeResponse<IEnumerable<WrappedFindFolderResponseMessage>>(result.Response.FindFolderResponse1.ResponseMessages.Items.OfType<FindFolderResponseMessageType>().Select(m => m.ToWrapped()), result.DiagnosticHeaders);
        }

        /// <summary>
        /// Deletes every given folder in one request. Each response message is wrapped without
        /// filtering by type, so the result has one entry per server message.
        /// </summary>
        public async Task<ExchangeResponse<IEnumerable<WrappedDeleteFolderResponseMessage>>> DeleteFoldersAsync(IEnumerable<IWrappedFolderId> folderIds, string operationId)
        {
            AssertionHelper.NotNull(folderIds, "folderIds");

            disposalFlag.AssertNotDisposed("Unable to delete folders as this instance has been disposed.");

            var result = await ExecuteExchangeOperationAsync(operationId, () => ewsServiceClient.DeleteFolderAsync(exchanageServicesAuthenticationStrategy.ImpersonationType, null, requestServerVersion, new DeleteFolderType { FolderIds = folderIds.Select(f => f.ToExchange()).ToArray() }))
                               .ConfigureAwait(continueOnCapturedContext: false);

            return new ExchangeResponse<IEnumerable<WrappedDeleteFolderResponseMessage>>(result.Response.DeleteFolderResponse1.ResponseMessages.Items.Select(m => m.ToWrapped()).ToList(), result.DiagnosticHeaders);
        }

        /// <summary>
        /// Sends an empty request to read the instant-messaging item list, using the newer version
        /// header.
        /// </summary>
        public async Task<ExchangeResponse<WrappedGetImItemListResponseMessage>> GetImItemListAsync(string operationId)
        {
            var result = await ExecuteExchangeOperationAsync(
                    operationId,
                    () => ewsServiceClient.GetImItemListAsync(
                        exchanageServicesAuthenticationStrategy.ImpersonationType,
                        null,
                        requestServerVersionContactOperations,
                        new GetImItemListType())
                    ).ConfigureAwait(continueOnCapturedContext: false);

            return new ExchangeResponse<WrappedGetImItemListResponseMessage>(result.Response.GetImItemListResponse1.ToWrapped(),
                result.DiagnosticHeaders);
        }

        /// <summary>
        /// Converts the wrapped request with ToExchange and sends it with the newer version header.
        /// </summary>
        public async Task<ExchangeResponse<WrappedAddNewImContactToGroupResponseMessage>> AddNewImContactToGroupAsync(WrappedAddNewImContactToGroup addNewImContactToGroupType, string operationId)
        {
            var result = await ExecuteExchangeOperationAsync(
                    operationId,
                    () => ewsServiceClient.AddNewImContactToGroupAsync(
                        exchanageServicesAuthenticationStrategy.ImpersonationType,
                        null,
                        requestServerVersionContactOperations,
                        addNewImContactToGroupType.ToExchange())
                    ).ConfigureAwait(continueOnCapturedContext: false);

            return new ExchangeResponse<WrappedAddNewImContactToGroupResponseMessage>(result.Response.AddNewImContactToGroupResponse1.ToWrapped(),
                result.DiagnosticHeaders);
        }

        /// <summary>
        /// The `as` cast sets ContactId to null when itemId.ToExchange() returns something other
        /// than an ItemIdType.
        /// </summary>
        public async Task<ExchangeResponse<WrappedRemoveContactFromListResponseMessage>> RemoveContactFromImListAsync(WrappedItemId itemId, string operationId)
        {
            var result = await ExecuteExchangeOperationAsync(
                    operationId,
                    () => ewsServiceClient.RemoveContactFromImListAsync(
                        exchanageServicesAuthenticationStrategy.ImpersonationType,
                        null,
                        requestServerVersionContactOperations,
                        new RemoveContactFromImListType
                        {
                            ContactId = itemId.ToExchange() as ItemIdType
                        })
                    ).ConfigureAwait(continueOnCapturedContext: false);

            return new ExchangeResponse<WrappedRemoveContactFromListResponseMessage>(result.Response.RemoveContactFromImListResponse1.ToWrapped(),
                result.DiagnosticHeaders);
        }


        /// <summary>
        /// Accepts a timeout that is greater than zero and no greater than MaxTimeout. For example,
        /// two minutes passes, while zero, minus one second, or 25 days throws.
        /// </summary>
        private static void AssertTimeoutInRange(TimeSpan timeout, string paramName)
        {
            if (timeout <= TimeSpan.Zero || timeout > MaxTimeout)
            {
                throw new ArgumentOutOfRangeException(
                    paramName,
                    $"The specified '{paramName}' value '{timeout}' is outside the allowed bounds '{TimeSpan.Zero}'(inc) to '{MaxTimeout}'(exc).");
            }
        }

        /// <summary>
        /// Keeps only FindItemResponseMessageType entries, wraps each one, and drops null results
        /// before materializing the list.
        /// </summary>
        private static IEnumerable<WrappedFindItemResponseMessage> WrapFindItemAsyncResult(FindItemResponse result)
        {
            return result.FindItemResponse1.ResponseMessages.Items.OfType<FindItemResponseMessageType>().Select(WrapFindItemResponseMessage).Where(item => item != null).ToList();
        }

        /// <summary>
        /// Returns null only for null input. Otherwise it builds either an empty result or a result
        /// listing the ids of the message items found, and both shapes carry the text, XML, class
        /// and code of the response.
        /// </summary>
        private static WrappedFindItemResponseMessage WrapFindItemResponseMessage(FindItemResponseMessageType findItemResponse)
        {
            if (findItemResponse == null)
            {
                return null;
            }

            // The empty shape is used when RootFolder is missing, when its Item is not a plain
            // item array (for example grouped results), or when the view holds zero items. For
            // instance, an error response with no RootFolder yields TotalItemsFound 0 and
            // AreMoreItemsAvailable false, but keeps its ResponseCode.
            if ((!(findItemResponse.RootFolder?.Item is ArrayOfRealItemsType)) || findItemResponse.RootFolder.TotalItemsInView == 0)
            {
                return new WrappedFindItemResponseMessage
                {
                    RootFolder = new WrappedFindItemParent
                    {
                        ConversationItemIds = Enumerable.Empty<string>(),
                        TotalItemsFound = 0,
                        AreMoreItemsAvailable = false
                    },
                    MessageText = findItemResponse.MessageText,
                    MessageXml = findItemResponse.MessageXml.FormatError(),
                    ResponseClass = findItemResponse.ResponseClass.ToWrapped(),
                    ResponseCode = findItemResponse.ResponseCode.ToWrapped()
                };
            }

            // Only MessageType items are taken. ToList forces each ToWrapped conversion
            // immediately, but the final projection to ItemId.Id stays deferred until the sequence
            // is enumerated.
            var conversationItemIds =

                ((ArrayOfRealItemsType)findItemResponse.RootFolder.Item).Items
                                                                             .OfType<MessageType>()
                                                                             .Select(m => m.ToWrapped())
                                                                             .ToList()
                                                                             .Select(fi => fi.ItemId.Id);
            return new WrappedFindItemResponseMessage
            {
                RootFolder = new WrappedFindItemParent
                {
                    ConversationItemIds = conversationItemIds,
                    TotalItemsFound = findItemResponse.RootFolder.TotalItemsInView,
                    AreMoreItemsAvailable = !findItemResponse.RootFolder.IncludesLastItemInRange
                },
                MessageText = findItemResponse.MessageText,
                MessageXml = findItemResponse.MessageXml.FormatError(),
                ResponseClass = findItemResponse.ResponseClass.ToWrapped(),
                ResponseCode = findItemResponse.ResponseCode.ToWrapped()
            };
        }

        /// <summary>
        /// The headers strategy's ExecuteAsync is called while the arguments are evaluated, before
        /// the monitor's ExecuteAsync runs. It receives the client, a delegate that runs the
        /// authentication strategy around the EWS call, and the operationId. Its returned task
        /// becomes the parameter that the monitor's callback awaits through
        /// WcfExceptionHelper.ExecuteAndWrapExceptionsAsync. The client is read from
        /// ewsServiceClient at the moment this method runs.
        /// </summary>
        private Task<ExchangeResponse<TResult>> ExecuteExchangeOperationAsync<TResult>(string operationId, Func<Task<TResult>> exchangeOperation)
        {
            AssertionHelper.NotNull(exchangeOperation, "exchangeOperation");

            return operationMonitor.ExecuteAsync(async (Task<ExchangeResponse<TResult>> param) => await WcfExceptionHelper.ExecuteAndWrapExceptionsAsync(() => param), exchangeServicesHeadersStrategy.ExecuteAsync(ewsServiceClient, () => exchanageServicesAuthenticationStrategy.ExecuteAsync(ewsServiceClient, exchangeOperation), operationId));
        }
    }
}
