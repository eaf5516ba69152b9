using CaldaVex.Core.Common.Monitoring;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Infrastructure.Exchange.EmailAddress;
using CaldaVex.Core.Infrastructure.Exchange.MailboxServices;
using CaldaVex.Core.Infrastructure.Exchange.WebService;

namespace CaldaVex.Core.Infrastructure.Exchange.Runtime
{
    /// <summary>
    /// See base IExchangeServicesCoordinatorFactory and <see cref="IExchangeServicesCoordinator"/> for documentation.
    /// </summary>
    public sealed class ExchangeServicesCoordinatorFactory : IExchangeServicesCoordinatorFactory
    {
        #region Private Constants

        /// <summary>
        /// The custom user agent to use for requests to Exchange.
        /// </summary>
        private const string UserAgent = "CaldaVexUserAgent";

        #endregion

        /// <summary>
        /// The Exchange services URL provider.
        /// </summary>
        private readonly IExchangeServicesUrlProvider exchangeServicesUrlProvider;

        /// <summary>
        /// The operation monitor.
        /// </summary>
        private readonly IOperationMonitor operationMonitor;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExchangeServicesCoordinatorFactory"/> class.
        /// </summary>
        /// <param name="exchangeServicesUrlProvider">The exchange services URL provider.</param>
        /// <param name="operationMonitor">The operation monitor.</param>
        public ExchangeServicesCoordinatorFactory(IExchangeServicesUrlProvider exchangeServicesUrlProvider, IOperationMonitor operationMonitor)
        {
            AssertionHelper.NotNull(exchangeServicesUrlProvider, nameof(exchangeServicesUrlProvider));
            AssertionHelper.NotNull(operationMonitor, nameof(operationMonitor));

            this.exchangeServicesUrlProvider = exchangeServicesUrlProvider;
            this.operationMonitor = operationMonitor;
        }

        /// <summary>
        /// Creates and initializes a new instance of the <see cref="IExchangeServicesCoordinator" /> class.
        /// </summary>
        /// <param name="executionContext">The execution context.</param>
        /// <param name="exchanageServicesAuthenticationStrategy">The authentication strategy for exchange.</param>
        /// <param name="localUserEmailResolver">The local user email resolver.</param>
        /// <param name="userPhotoClient">The user photo client.</param>
        /// <param name="exchangeServerVersionResolver">The exchange server version resolver.</param>
        /// <param name="exchangeHttpClient">The exchange HTTP client.</param>
        public IExchangeServicesCoordinator Create(IExecutionContext executionContext, IExchangeWebServicesAuthenticationStrategy exchanageServicesAuthenticationStrategy, IDependencyResolver<IEmailAddressResolutionResult> localUserEmailResolver, IUserPhotoClient userPhotoClient, IExchangeServerVersionResolver exchangeServerVersionResolver, IExchangeHttpClient exchangeHttpClient)
        {
            AssertionHelper.NotNull(executionContext, nameof(executionContext));
            AssertionHelper.NotNull(localUserEmailResolver, nameof(localUserEmailResolver));
            AssertionHelper.NotNull(userPhotoClient, nameof(userPhotoClient));
            AssertionHelper.NotNull(exchangeServerVersionResolver, nameof(exchangeServerVersionResolver));

            // Every request from this coordinator carries this fixed user agent through the
            // headers strategy.
            var webServiceHeadersStrategy = new ExchangeWebServicesHeadersStrategy(UserAgent);
            // One proxy is shared by both folder managers and the coordinator, so they all use the
            // same authentication and headers and report to the same operation monitor.
            var exchangeServiceProxy = new WrappedExchangeWebServiceProxy(exchanageServicesAuthenticationStrategy, webServiceHeadersStrategy, operationMonitor);

            var typeConverter = new ExchangeServicesTypeConverter();

            // Each folder manager gets its own unique id provider, while the type converter and
            // the proxy are shared.
            var conversationHistoryFolderManager = new ConversationHistoryFolderManager(typeConverter, exchangeServiceProxy, new GuidUniqueIdProvider());
            var missedConversationsFolderManager = new MissedConversationsFolderManager(typeConverter, exchangeServiceProxy, new GuidUniqueIdProvider());

            // The photo client, version resolver and HTTP client are passed through unchanged;
            // this factory does not initialise them.
            var exchangeServicesCoordinator = new ExchangeServicesCoordinator(executionContext, localUserEmailResolver,
                exchangeServicesUrlProvider, exchangeServiceProxy, typeConverter, conversationHistoryFolderManager, missedConversationsFolderManager,
                new GuidUniqueIdProvider(), userPhotoClient, exchangeServerVersionResolver, exchangeHttpClient);

            // Add an automatic retrying anonymous wrapper around the Exchange Services Coordinator
            var retryProvider = new ActionRetryProvider(retryFirstDelay: 1);
            // Callers receive the retrying wrapper, never the bare coordinator, so every call goes
            // through the retry provider.
            var autoRetryingFolderCoordinator = new AutoRetryingFolderAwareExchangeServicesCoordinator(exchangeServicesCoordinator, retryProvider);

            return autoRetryingFolderCoordinator;
        }
    }
}
