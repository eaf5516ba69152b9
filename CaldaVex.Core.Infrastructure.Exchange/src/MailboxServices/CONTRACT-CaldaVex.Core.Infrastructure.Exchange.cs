/*
 * Holds the mailbox request and result types, a folder manager for missed conversations, a
 * resolver that reads the server version from a SOAP response, a photo client that does nothing,
 * and a coordinator wrapper that retries folder-bound calls. The wrapper takes each call's
 * arguments and hands them to an IActionRetryProvider together with the inner coordinator's
 * method. It also passes a test that picks out folder-missing failures and a step that makes sure
 * the folder exists and then returns the same arguments. The version resolver needs Initialize
 * before GetVersionAsync, and it keeps the first version it parses for all later calls.
 */
namespace CaldaVex.Core.Infrastructure.Exchange.MailboxServices
{
    /// <summary>
    /// Packs the four arguments of a find call into one object, because the retry provider takes a
    /// single state value and passes it again on each attempt. Only userId is checked here; offset
    /// and pageSize are range-checked by the coordinator before this object is built.
    /// </summary>
    internal sealed class FindConversationItemsRequestParameters
    {
        public FindConversationItemsRequestParameters(string userId, int offset, int pageSize, System.Nullable<System.DateTimeOffset> sinceDateTime)
        {
            CaldaVex.Core.Common.Runtime.AssertionHelper.NotNullOrEmpty(userId, "userId");
            UserId = userId;
            Offset = offset;
            PageSize = pageSize;
            SinceDateTime = sinceDateTime;
        }

        public int PageSize { get; }

        public int Offset { get; }

        public string UserId { get; }

        public System.Nullable<System.DateTimeOffset> SinceDateTime { get; }
    }

    /// <summary>
    /// One page of item ids from a find call. TotalItemsFound counts the matching items, which can
    /// be more than this page holds, and AreMoreItemsAvailable tells the caller whether to ask for
    /// the next offset.
    /// </summary>
    public sealed class FindConversationItemsResult
    {
        public FindConversationItemsResult(int totalItemsFound, System.Collections.Generic.IEnumerable<string> itemIds, bool areMoreItemsAvailable)
        {
            // itemIds must not be null, but it may be empty, for example when the offset is past
            // the last match.
            CaldaVex.Core.Common.Runtime.AssertionHelper.NotNull<System.Collections.Generic.IEnumerable<string>>(itemIds, "itemIds");
            TotalItemsFound = totalItemsFound;
            ItemIds = itemIds;
            AreMoreItemsAvailable = areMoreItemsAvailable;
        }

        public int TotalItemsFound { get; }

        public System.Collections.Generic.IEnumerable<string> ItemIds { get; }

        public bool AreMoreItemsAvailable { get; }
    }

    /// <summary>
    /// Adds nothing to AbstractConversationItem. It exists so that missed items have a type of
    /// their own, which StoreMissedConversationItemAsync requires. Of the two constructors, one
    /// takes an item that already has an id and the other builds a new item from its message parts.
    /// </summary>
    public sealed class MissedConversationItem : CaldaVex.Core.Infrastructure.Exchange.MailboxServices.AbstractConversationItem
    {
        public MissedConversationItem(string id, System.Collections.Generic.IEnumerable<byte> conversationIndex, string conversationXml)
            : base(id, conversationIndex, conversationXml)
        {
        }

        public MissedConversationItem(System.Collections.Generic.IEnumerable<CaldaVex.Core.Infrastructure.Exchange.MailboxServices.EmailAddressDetails> toAddresses, CaldaVex.Core.Infrastructure.Exchange.MailboxServices.EmailAddressDetails fromAddress, string subject, string body, System.Collections.Generic.IEnumerable<byte> conversationIndex, string conversationXml, bool isIncoming, string previewMessage, System.Collections.Generic.IEnumerable<string> remoteUserIds, CaldaVex.Core.Infrastructure.Exchange.MailboxServices.ArchivedConversationType chatType, string conferenceUri = null)
            : base(toAddresses, fromAddress, subject, body, conversationIndex, conversationXml, isIncoming, previewMessage, remoteUserIds, chatType, conferenceUri)
        {
        }
    }

    /// <summary>
    /// Fills in the folder-specific values that AbstractFolderManager uses to find or create the
    /// missed conversations folder. Every value comes from the type converter, so this class holds
    /// no state of its own.
    /// </summary>
    internal sealed class MissedConversationsFolderManager : CaldaVex.Core.Infrastructure.Exchange.MailboxServices.AbstractFolderManager
    {
        public MissedConversationsFolderManager(CaldaVex.Core.Infrastructure.Exchange.MailboxServices.IExchangeServicesTypeConverter exchangeServicesTypeConverter, CaldaVex.Core.Infrastructure.Exchange.Ews.IWrappedExchangeWebServiceProxy exchangeWebServiceProxy, CaldaVex.Core.Common.Utilities.IUniqueIdProvider operationIdProvider)
            : base(exchangeServicesTypeConverter, exchangeWebServiceProxy, operationIdProvider)
        {
        }

        protected override string FolderDescription { get { return "missed conversations folder"; } }

        /// <summary>
        /// The folder is looked up and created under the search folders root, not under a normal
        /// mail folder.
        /// </summary>
        protected override CaldaVex.Core.Infrastructure.Exchange.Ews.IWrappedFolderId ParentFolderId { get { return ExchangeServicesTypeConverter.GetSearchFoldersRootDistinguishedFolderId(); } }

        protected override CaldaVex.Core.Infrastructure.Exchange.Ews.WrappedRestriction FolderSearchRestriction { get { return ExchangeServicesTypeConverter.GetWrappedMissedConversationsFolderRestriction(); } }

        protected override CaldaVex.Core.Infrastructure.Exchange.Ews.WrappedFolder FolderTemplate { get { return ExchangeServicesTypeConverter.GetWrappedMissedConversationsFolder(); } }

        /// <summary>
        /// Takes the folder id out of a find-folder response; how the match is chosen is left to
        /// the converter.
        /// </summary>
        protected override CaldaVex.Core.Infrastructure.Exchange.Ews.WrappedFolderId GetFoundFolderId(CaldaVex.Core.Infrastructure.Exchange.Ews.WrappedFindFolderResponseMessage findResult) { return ExchangeServicesTypeConverter.GetMissedConversationsFolderIdFromFindResponse(findResult); }
    }

}

namespace CaldaVex.Core.Infrastructure.Exchange.Runtime
{
    /// <summary>
    /// Gets the server's major and minor version by posting a fixed GetServerTimeZones request and
    /// reading ServerVersionInfo from the SOAP response. After the first successful parse, the
    /// version is cached and later calls send no request.
    /// </summary>
    public sealed class ExchangeServerVersionResolver : CaldaVex.Core.Infrastructure.Exchange.Runtime.IExchangeServerVersionResolver, System.IDisposable
    {
        /// <summary>
        /// A fixed request whose result is ignored. The version is read from the response header
        /// instead.
        /// </summary>
        private const string GetServerTimeZonesRequestXml = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>\r\n        <soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"\r\n               xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\r\n               xmlns:m=\"http://schemas.microsoft.com/exchange/services/2006/messages\"\r\n               xmlns:t=\"http://schemas.microsoft.com/exchange/services/2006/types\">\r\n            <soap:Header>\r\n                <t:RequestServerVersion Version=\"Exchange2010\"/>\r\n            </soap:Header>\r\n            <soap:Body>\r\n                <m:GetServerTimeZones ReturnFullTimeZoneData=\"false\">\r\n                    <m:Ids>\r\n                        <t:Id>GMT Standard Time</t:Id>\r\n                    </m:Ids>\r\n                </m:GetServerTimeZones>\r\n            </soap:Body>\r\n        </soap:Envelope>";

        private const string XmlSchemaTypesNamespace = "http://schemas.microsoft.com/exchange/services/2006/types";

        private readonly CaldaVex.Core.Infrastructure.Exchange.WebService.IExchangeHttpClient exchangeHttpClient;

        /// <summary>
        /// Dispose only sets this flag. Initialize and GetVersionAsync check it, and the HTTP
        /// client passed in is not disposed here.
        /// </summary>
        private readonly CaldaVex.Core.Common.Concurrency.DisposalFlag disposalFlag = new CaldaVex.Core.Common.Concurrency.DisposalFlag("Exchange Server Version Resolver");

        private bool isInitialized;

        private string ewsUrl;

        /// <summary>
        /// Stays null until a response has been parsed. The null test in GetVersionAsync treats it
        /// as "no version yet".
        /// </summary>
        private CaldaVex.Core.Infrastructure.Exchange.ExchangeVersion cachedExchangeVersion;

        public ExchangeServerVersionResolver(CaldaVex.Core.Infrastructure.Exchange.WebService.IExchangeHttpClient exchangeHttpClient)
        {
            CaldaVex.Core.Common.Runtime.AssertionHelper.NotNull<CaldaVex.Core.Infrastructure.Exchange.WebService.IExchangeHttpClient>(exchangeHttpClient, "exchangeHttpClient");
            this.exchangeHttpClient = exchangeHttpClient;
        }

        public void Dispose() { disposalFlag.TrySet(); }

        /// <summary>
        /// Must run before GetVersionAsync. Calling it again replaces the URL but leaves any
        /// version that is already cached.
        /// </summary>
        public void Initialize(string exchangeWebservicesUrl)
        {
            CaldaVex.Core.Common.Runtime.AssertionHelper.NotNullOrEmpty(exchangeWebservicesUrl, "exchangeWebservicesUrl");
            disposalFlag.AssertNotDisposed("Unable to initialize the Exchange Server Version Resolver as the instance has been disposed.");
            ewsUrl = exchangeWebservicesUrl;
            isInitialized = true;
        }

        /// <summary>
        /// Throws InvalidOperationException before Initialize and fails through the disposal flag
        /// after Dispose; either check runs before the cache is read.
        /// </summary>
        public async System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.ExchangeVersion> GetVersionAsync()
        {
            disposalFlag.AssertNotDisposed("Unable to get the Exchange server version as the version resolver instance has been disposed.");
            if (!isInitialized)
            {
                throw new System.InvalidOperationException("Unable to get the Exchange server version as the Exchange server version resolver has not been initialised.");
            }

            // Once a version is cached, the URL is never queried again, even if Initialize has
            // since set a different one.
            if (cachedExchangeVersion != null)
            {
                return cachedExchangeVersion;
            }

            var requestContent = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(GetServerTimeZonesRequestXml));
            // This call sits outside the try, so transport failures reach the caller unwrapped.
            // Only parse problems become ExchangeRequestException.
            string responseXml = await exchangeHttpClient.SendRequestAsync(ewsUrl, System.Net.Http.HttpMethod.Post, requestContent, System.Threading.CancellationToken.None);

            try
            {
                // Takes the first ServerVersionInfo element in the types namespace anywhere in the
                // document. If there is none, the null-conditional chain leaves both version
                // strings null.
                System.Xml.Linq.XElement versionElement = System.Linq.Enumerable.FirstOrDefault(System.Xml.Linq.XDocument.Parse(responseXml).Descendants(System.Xml.Linq.XName.Get("ServerVersionInfo", XmlSchemaTypesNamespace)));
                string majorVersion = versionElement?.Attribute(System.Xml.Linq.XName.Get("MajorVersion"))?.Value;
                string minorVersion = versionElement?.Attribute(System.Xml.Linq.XName.Get("MinorVersion"))?.Value;

                // A missing element or attribute ends up here. The exception thrown is not caught
                // by the catch blocks below, so it reaches the caller as it is.
                if (majorVersion == null || minorVersion == null)
                {
                    throw new ExchangeRequestException("Unable to determine Exchange server version at '" + ewsUrl + "' as the version information could not be parsed from the SOAP response.", ExchangeRequestFailureReason.InvalidResponse, null);
                }

                // For example, MajorVersion="15" and MinorVersion="1" give ExchangeVersion(15, 1).
                // A value such as "15a" makes int.Parse throw FormatException, which is handled
                // below.
                cachedExchangeVersion = new CaldaVex.Core.Infrastructure.Exchange.ExchangeVersion(int.Parse(majorVersion), int.Parse(minorVersion));
                return cachedExchangeVersion;
            }
            catch (System.FormatException ex)
            {
                // Wraps the parse error as an InvalidResponse failure and keeps the original as
                // the inner exception.
                throw new ExchangeRequestException("Unable to determine Exchange server version at '" + ewsUrl + "' as the version format was not recognized. See inner exception for details.", ExchangeRequestFailureReason.InvalidResponse, null, ex);
            }
            catch (System.Xml.XmlException ex)
            {
                // XDocument.Parse throws this when the response body is not well-formed XML.
                throw new ExchangeRequestException("Unable to determine Exchange server version at '" + ewsUrl + "' as the response was not recognized. See inner exception for details.", ExchangeRequestFailureReason.InvalidResponse, null, ex);
            }
        }
    }

    /// <summary>
    /// A user photo client that does nothing: Dispose and Initialize are no-ops.
    /// </summary>
    public sealed class DisabledUserPhotoClient : CaldaVex.Core.Infrastructure.Exchange.Runtime.IUserPhotoClient, System.IDisposable
    {
        public void Dispose() { }

        public void Initialize(string exchangeWebservicesUrl, string userEmailAddress) { }

        /// <summary>
        /// Throws at the moment of the call instead of returning a faulted task, so callers see the
        /// error before any await.
        /// </summary>
        public System.Threading.Tasks.Task SetUserPhotoAsync(System.IO.Stream content, System.Threading.CancellationToken cancellationToken) { throw new System.NotSupportedException("Unable to set user photo as the user photo client is disabled."); }
    }

    /// <summary>
    /// Packs the content stream, email address and token into a single value. It checks that
    /// content is not null and that the address is not empty.
    /// </summary>
    internal sealed class UploadUserPhotoRequestData
    {
        public UploadUserPhotoRequestData(System.IO.Stream content, string emailAddress, System.Threading.CancellationToken cancellationToken)
        {
            CaldaVex.Core.Common.Runtime.AssertionHelper.NotNull<System.IO.Stream>(content, "content");
            CaldaVex.Core.Common.Runtime.AssertionHelper.NotNullOrEmpty(emailAddress, "emailAddress");
            Content = content;
            EmailAddress = emailAddress;
            CancellationToken = cancellationToken;
        }

        public System.IO.Stream Content { get; }

        public string EmailAddress { get; }

        public System.Threading.CancellationToken CancellationToken { get; }
    }

    /// <summary>
    /// A decorator over another coordinator. Storing, getting and finding conversation history, and
    /// finding missed conversations, go through the retry provider. It is given a test for
    /// folder-missing failures and a step that makes sure the matching folder exists, and every
    /// other member calls the inner coordinator directly.
    /// </summary>
    internal sealed class AutoRetryingFolderAwareExchangeServicesCoordinator : CaldaVex.Core.Infrastructure.Exchange.Runtime.IExchangeServicesCoordinator, System.IDisposable
    {
        private readonly CaldaVex.Core.Infrastructure.Exchange.Runtime.IExchangeServicesCoordinator decoratedExchangeServicesCoordinator;

        private readonly CaldaVex.Core.Common.Utilities.IActionRetryProvider actionRetryProvider;

        public AutoRetryingFolderAwareExchangeServicesCoordinator(CaldaVex.Core.Infrastructure.Exchange.Runtime.IExchangeServicesCoordinator exchangeServicesCoordinator, CaldaVex.Core.Common.Utilities.IActionRetryProvider actionRetryProvider)
        {
            CaldaVex.Core.Common.Runtime.AssertionHelper.NotNull<CaldaVex.Core.Infrastructure.Exchange.Runtime.IExchangeServicesCoordinator>(exchangeServicesCoordinator, "exchangeServicesCoordinator");
            CaldaVex.Core.Common.Runtime.AssertionHelper.NotNull<CaldaVex.Core.Common.Utilities.IActionRetryProvider>(actionRetryProvider, "actionRetryProvider");
            decoratedExchangeServicesCoordinator = exchangeServicesCoordinator;
            this.actionRetryProvider = actionRetryProvider;
        }

        public string ExchangeServicesUrl { get { return decoratedExchangeServicesCoordinator.ExchangeServicesUrl; } }

        public string EmailAddress { get { return decoratedExchangeServicesCoordinator.EmailAddress; } }

        public CaldaVex.Core.Infrastructure.Exchange.Runtime.ExchangeServicesCoordinatorState State { get { return decoratedExchangeServicesCoordinator.State; } }

        /// <summary>
        /// Disposing this wrapper also disposes the inner coordinator, so the wrapper owns it.
        /// </summary>
        public void Dispose() { decoratedExchangeServicesCoordinator.Dispose(); }

        public System.Threading.Tasks.Task InitializeAsync() { return decoratedExchangeServicesCoordinator.InitializeAsync(); }

        public System.Threading.Tasks.Task EnsureConversationHistoryFolderExistsAsync() { return decoratedExchangeServicesCoordinator.EnsureConversationHistoryFolderExistsAsync(); }

        public System.Threading.Tasks.Task AddNewImContactToGroupAsync(string contactId, string displayName) { return decoratedExchangeServicesCoordinator.AddNewImContactToGroupAsync(contactId, displayName); }

        public System.Threading.Tasks.Task RemoveContactFromImListAsync(string contactId) { return decoratedExchangeServicesCoordinator.RemoveContactFromImListAsync(contactId); }

        /// <summary>
        /// Retries only when IsFolderNotFoundException accepts the failure. The recovery step
        /// creates the conversation history folder if it is needed and returns the same item for
        /// the next attempt.
        /// </summary>
        public System.Threading.Tasks.Task<string> StoreConversationHistoryItemAsync(CaldaVex.Core.Infrastructure.Exchange.MailboxServices.ConversationHistoryItem conversationItem)
        {
            CaldaVex.Core.Common.Runtime.AssertionHelper.NotNull<CaldaVex.Core.Infrastructure.Exchange.MailboxServices.ConversationHistoryItem>(conversationItem, "conversationItem");
            return actionRetryProvider.ExecuteAndRetryAsync<CaldaVex.Core.Infrastructure.Exchange.MailboxServices.ConversationHistoryItem, string>(
                conversationItem,
                decoratedExchangeServicesCoordinator.StoreConversationHistoryItemAsync,
                IsFolderNotFoundException,
                EnsureConversationHistoryFolderExistsAndReturnStateAsync<CaldaVex.Core.Infrastructure.Exchange.MailboxServices.ConversationHistoryItem>,
                "store conversation history item");
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<CaldaVex.Core.Infrastructure.Exchange.MailboxServices.ConversationHistoryItem>> GetConversationHistoryItemsAsync(System.Collections.Generic.IEnumerable<string> itemIds)
        {
            CaldaVex.Core.Common.Runtime.AssertionHelper.NotNull<System.Collections.Generic.IEnumerable<string>>(itemIds, "itemIds");
            return actionRetryProvider.ExecuteAndRetryAsync<System.Collections.Generic.IEnumerable<string>, System.Collections.Generic.IEnumerable<CaldaVex.Core.Infrastructure.Exchange.MailboxServices.ConversationHistoryItem>>(
                itemIds,
                decoratedExchangeServicesCoordinator.GetConversationHistoryItemsAsync,
                IsFolderNotFoundException,
                EnsureConversationHistoryFolderExistsAndReturnStateAsync<System.Collections.Generic.IEnumerable<string>>,
                "get conversation history items");
        }

        /// <summary>
        /// Checks offset and pageSize against 0 to int.MaxValue, then bundles them for the retry
        /// provider.
        /// </summary>
        public System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.MailboxServices.FindConversationItemsResult> FindConversationHistoryItemsAsync(string userId, int offset, int pageSize, System.Nullable<System.DateTimeOffset> sinceDateTime = default)
        {
            CaldaVex.Core.Common.Runtime.AssertionHelper.NotNullOrEmpty(userId, "userId");
            CaldaVex.Core.Common.Runtime.AssertionHelper.InRange(0L, int.MaxValue, offset, "offset");
            CaldaVex.Core.Common.Runtime.AssertionHelper.InRange(0L, int.MaxValue, pageSize, "pageSize");
            // The method group below resolves to the private overload that takes
            // FindConversationItemsRequestParameters, because that is the delegate type the
            // provider needs. It is not this public method calling itself.
            return actionRetryProvider.ExecuteAndRetryAsync<CaldaVex.Core.Infrastructure.Exchange.MailboxServices.FindConversationItemsRequestParameters, CaldaVex.Core.Infrastructure.Exchange.MailboxServices.FindConversationItemsResult>(
                new CaldaVex.Core.Infrastructure.Exchange.MailboxServices.FindConversationItemsRequestParameters(userId, offset, pageSize, sinceDateTime),
                FindConversationHistoryItemsAsync,
                IsFolderNotFoundException,
                EnsureConversationHistoryFolderExistsAndReturnStateAsync<CaldaVex.Core.Infrastructure.Exchange.MailboxServices.FindConversationItemsRequestParameters>,
                "find conversation history items");
        }

        public System.Threading.Tasks.Task EnsureMissedConversationsFolderExistsAsync() { return decoratedExchangeServicesCoordinator.EnsureMissedConversationsFolderExistsAsync(); }

        /// <summary>
        /// Same as the history find, except that recovery makes sure the missed conversations
        /// folder exists instead.
        /// </summary>
        public System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.MailboxServices.FindConversationItemsResult> FindMissedConversationItemsAsync(string userId, int offset, int pageSize, System.Nullable<System.DateTimeOffset> sinceDateTime)
        {
            CaldaVex.Core.Common.Runtime.AssertionHelper.NotNullOrEmpty(userId, "userId");
            CaldaVex.Core.Common.Runtime.AssertionHelper.InRange(0L, int.MaxValue, offset, "offset");
            CaldaVex.Core.Common.Runtime.AssertionHelper.InRange(0L, int.MaxValue, pageSize, "pageSize");
            return actionRetryProvider.ExecuteAndRetryAsync<CaldaVex.Core.Infrastructure.Exchange.MailboxServices.FindConversationItemsRequestParameters, CaldaVex.Core.Infrastructure.Exchange.MailboxServices.FindConversationItemsResult>(
                new CaldaVex.Core.Infrastructure.Exchange.MailboxServices.FindConversationItemsRequestParameters(userId, offset, pageSize, sinceDateTime),
                FindMissedConversationItemsAsync,
                IsFolderNotFoundException,
                EnsureMissedConversationsFolderExistsAndReturnStateAsync<CaldaVex.Core.Infrastructure.Exchange.MailboxServices.FindConversationItemsRequestParameters>,
                "find missed conversation items");
        }

        /// <summary>
        /// No retry or folder recovery here, unlike the missed-conversation find, so a missing
        /// folder reaches the caller.
        /// </summary>
        public System.Threading.Tasks.Task<string> StoreMissedConversationItemAsync(CaldaVex.Core.Infrastructure.Exchange.MailboxServices.MissedConversationItem conversationItem) { return decoratedExchangeServicesCoordinator.StoreMissedConversationItemAsync(conversationItem); }

        public System.Threading.Tasks.Task<bool> IsSetUserPhotoSupportedAsync() { return decoratedExchangeServicesCoordinator.IsSetUserPhotoSupportedAsync(); }

        public System.Threading.Tasks.Task SetUserPhotoAsync(System.IO.Stream content, System.Threading.CancellationToken cancellationToken)
        {
            // content is checked here, but cancellationToken is passed on unchanged.
            CaldaVex.Core.Common.Runtime.AssertionHelper.NotNull<System.IO.Stream>(content, "content");
            return decoratedExchangeServicesCoordinator.SetUserPhotoAsync(content, cancellationToken);
        }

        /// <summary>
        /// True only for an ExchangeRequestException whose reason is FolderNotFound or
        /// FolderNotKnown. Any other exception type, or any other reason, is not treated as
        /// recoverable by folder creation.
        /// </summary>
        private static bool IsFolderNotFoundException(System.Exception exception)
        {
            var requestException = exception as ExchangeRequestException;
            if (requestException == null)
            {
                return false;
            }

            return requestException.FailureReason == ExchangeRequestFailureReason.FolderNotFound
                || requestException.FailureReason == ExchangeRequestFailureReason.FolderNotKnown;
        }

        /// <summary>
        /// Unpacks the bundled parameters back into the inner coordinator's separate arguments on
        /// each attempt.
        /// </summary>
        private System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.MailboxServices.FindConversationItemsResult> FindConversationHistoryItemsAsync(CaldaVex.Core.Infrastructure.Exchange.MailboxServices.FindConversationItemsRequestParameters parameters)
        {
            return decoratedExchangeServicesCoordinator.FindConversationHistoryItemsAsync(parameters.UserId, parameters.Offset, parameters.PageSize, parameters.SinceDateTime);
        }

        private System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.MailboxServices.FindConversationItemsResult> FindMissedConversationItemsAsync(CaldaVex.Core.Infrastructure.Exchange.MailboxServices.FindConversationItemsRequestParameters parameters)
        {
            return decoratedExchangeServicesCoordinator.FindMissedConversationItemsAsync(parameters.UserId, parameters.Offset, parameters.PageSize, parameters.SinceDateTime);
        }

        /// <summary>
        /// Creates the conversation history folder if needed, then returns the state it was given.
        /// This means the retried operation runs with the same arguments as the attempt that
        /// failed.
        /// </summary>
        private async System.Threading.Tasks.Task<TState> EnsureConversationHistoryFolderExistsAndReturnStateAsync<TState>(TState state)
        {
            await decoratedExchangeServicesCoordinator.EnsureConversationHistoryFolderExistsAsync();
            return state;
        }

        /// <summary>
        /// Does the same for the missed conversations folder. It is used only by
        /// FindMissedConversationItemsAsync.
        /// </summary>
        private async System.Threading.Tasks.Task<TState> EnsureMissedConversationsFolderExistsAndReturnStateAsync<TState>(TState state)
        {
            await decoratedExchangeServicesCoordinator.EnsureMissedConversationsFolderExistsAsync();
            return state;
        }
    }

}
