using System;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Monitoring;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Scheduling;
using CaldaVex.Core.Common.Scheduling.Tasks;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Infrastructure.Exchange.EmailAddress;
using CaldaVex.Core.Infrastructure.Exchange.MailboxServices;
using CaldaVex.Core.Infrastructure.Exchange.Runtime;
using CaldaVex.Core.Ucma.ActiveDirectory;

namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    /// <summary>
    /// This class acts as a factory for supplying private conversation archivers.
    /// </summary>
    internal sealed class PrivateConversationArchiverFactory : IPrivateConversationArchiverFactory
    {
        /// <summary> The Exchange services coordinator. </summary>
        private readonly IExchangeServicesCoordinator exchangeServicesCoordinator;
        /// <summary> The local user resolver. </summary>
        private readonly IDependencyResolver<IEmailAddressResolutionResult> localUserEmailResolver;
        /// <summary> The user attribute provider. </summary>
        private readonly IActiveDirectoryUserAttributeProvider userAttributeProvider;
        /// <summary> The scheduler interval. </summary>
        private readonly TimeSpan schedulerInterval;
        /// <summary> The scheduled task timer factory. </summary>
        private readonly IScheduledTaskTimerFactory scheduledTaskTimerFactory;
        /// <summary> The local user Id. </summary>
        private readonly IDependencyResolver<string> localUserIdResolver;
        /// <summary> The local user display name. </summary>
        private readonly IDependencyResolver<string> localUserDisplayNameResolver;
        /// <summary> The XML conversation formatter. </summary>
        private readonly IExtendedConversationFormatter conversationXmlFormatter;
        /// <summary> The HTML conversation formatter. </summary>
        private readonly IConversationFormatter conversationHtmlFormatter;
        /// <summary> The Rich text conversation snippet formatter. </summary>
        private readonly IConversationFormatter conversationSnippetFormatter;
        /// <summary> The conversation index utilities. </summary>
        private readonly IConversationIndexUtilities conversationIndexUtilities;
        /// <summary> The operation monitor. </summary>
        private readonly IOperationMonitor operationMonitor;
        /// <summary> The counter bundle. </summary>
        private readonly PerformanceCounterBundle counterBundle;

        /// <summary>
        /// Creates a new instance of the factory class.
        /// </summary>
        /// <param name="exchangeServicesCoordinator">The exchange services coordinator manager.</param>
        /// <param name="localUserEmailResolver">The local user email resolver.</param>
        /// <param name="userAttributeProvider">The user attribute provider.</param>
        /// <param name="schedulerInterval">The scheduler interval.</param>
        /// <param name="scheduledTaskTimerFactory">The scheduled task timer factory.</param>
        /// <param name="localUserIdResolver">The local user Id resolver.</param>
        /// <param name="localUserDisplayNameResolver">The local user display name resolver.</param>
        /// <param name="conversationXmlFormatter">The XML conversation formatter.</param>
        /// <param name="conversationHtmlFormatter">The HTML conversation formatter.</param>
        /// <param name="conversationSnippetFormatter">The Rich text conversation snippet formatter.</param>
        /// <param name="counterBundle">The counter bundle to record performance metrics.</param>
        /// <param name="operationMonitor">The operation monitor to record performance statistics.</param>
        public PrivateConversationArchiverFactory(
            IExchangeServicesCoordinator exchangeServicesCoordinator,
            IDependencyResolver<IEmailAddressResolutionResult> localUserEmailResolver,
            IActiveDirectoryUserAttributeProvider userAttributeProvider,
            TimeSpan schedulerInterval,
            IScheduledTaskTimerFactory scheduledTaskTimerFactory,
            IDependencyResolver<string> localUserIdResolver,
            IDependencyResolver<string> localUserDisplayNameResolver,
            IExtendedConversationFormatter conversationXmlFormatter,
            IConversationFormatter conversationHtmlFormatter,
            IConversationFormatter conversationSnippetFormatter,
            PerformanceCounterBundle counterBundle,
            IOperationMonitor operationMonitor)
        {
            // A null argument fails here at construction rather than later inside an archiver;
            // schedulerInterval is a value type and is not checked, so a zero or negative interval
            // reaches every archiver's scheduling policy unchanged.
            AssertionHelper.NotNull(exchangeServicesCoordinator, nameof(exchangeServicesCoordinator));
            AssertionHelper.NotNull(localUserEmailResolver, nameof(localUserEmailResolver));
            AssertionHelper.NotNull(userAttributeProvider, nameof(userAttributeProvider));
            AssertionHelper.NotNull(scheduledTaskTimerFactory, nameof(scheduledTaskTimerFactory));
            AssertionHelper.NotNull(localUserIdResolver, nameof(localUserIdResolver));
            AssertionHelper.NotNull(localUserDisplayNameResolver, nameof(localUserDisplayNameResolver));
            AssertionHelper.NotNull(conversationHtmlFormatter, nameof(conversationHtmlFormatter));
            AssertionHelper.NotNull(conversationXmlFormatter, nameof(conversationXmlFormatter));
            AssertionHelper.NotNull(conversationSnippetFormatter, nameof(conversationSnippetFormatter));
            AssertionHelper.NotNull(counterBundle, nameof(counterBundle));
            AssertionHelper.NotNull(operationMonitor, nameof(operationMonitor));

            this.exchangeServicesCoordinator = exchangeServicesCoordinator;
            this.localUserEmailResolver = localUserEmailResolver;
            this.userAttributeProvider = userAttributeProvider;
            this.schedulerInterval = schedulerInterval;
            this.scheduledTaskTimerFactory = scheduledTaskTimerFactory;
            this.localUserIdResolver = localUserIdResolver;
            this.localUserDisplayNameResolver = localUserDisplayNameResolver;
            this.conversationHtmlFormatter = conversationHtmlFormatter;
            this.conversationXmlFormatter = conversationXmlFormatter;
            this.conversationSnippetFormatter = conversationSnippetFormatter;
            this.counterBundle = counterBundle;
            this.operationMonitor = operationMonitor;
            // One index utilities instance, built on a fresh timestamp provider, is shared by
            // every archiver this factory creates.
            conversationIndexUtilities = new ConversationIndexUtilities(new TimestampProvider());
        }

        /// <summary>
        /// Creates a new private conversation archiver for the provided Uri.
        /// </summary>
        /// <param name="remoteUserId">The id of the remote user to create an archiver for.</param>
        /// <param name="remoteUserDisplayNameResolver">The remote user display name resolver.</param>
        public IPrivateConversationArchiver CreatePrivateConversationArchiver(
            string remoteUserId, IDependencyResolver<string> remoteUserDisplayNameResolver)
        {
            // An empty remote user id is rejected because it becomes the conversation id of the
            // new archiver's state.
            AssertionHelper.NotNullOrEmpty(remoteUserId, nameof(remoteUserId));
            AssertionHelper.NotNull(remoteUserDisplayNameResolver, nameof(remoteUserDisplayNameResolver));

            // Each archiver gets its own timer, so archivers created by this factory never share a
            // flush schedule.
            IScheduledTaskTimer schedulerTimer = scheduledTaskTimerFactory.CreateScheduledTaskTimer(
                new RegularSchedulingPolicy(schedulerInterval));

            // The display name chain is built per remote user: the display name provider feeds the
            // information provider, which feeds the participants manager together with the local
            // user's email and display name resolvers.
            var remoteUserDisplayNameProvider = new PrivateRemoteUserDisplayNameProvider(
                remoteUserId, remoteUserDisplayNameResolver);
            var remoteUserInformationProvider = new RemoteUserInformationProvider(
                remoteUserDisplayNameProvider, userAttributeProvider);
            var participantInformationManager = new ConversationParticipantsInformationManager(
                localUserEmailResolver, localUserDisplayNameResolver, remoteUserInformationProvider);

            // The local user id is resolved once, here, so the state keeps the value current at
            // creation. The buffer is limited to one pending operation.
            return new PrivateConversationArchiver(
                new PrivateConversationArchiverStateProvider(remoteUserId, localUserIdResolver.Dependency, counterBundle),
                localUserEmailResolver,
                participantInformationManager,
                schedulerTimer,
                new MaxLimitAsyncOperationBuffer(1),
                exchangeServicesCoordinator,
                conversationXmlFormatter,
                conversationHtmlFormatter,
                conversationSnippetFormatter,
                conversationIndexUtilities,
                counterBundle,
                operationMonitor);
        }
    }
}
