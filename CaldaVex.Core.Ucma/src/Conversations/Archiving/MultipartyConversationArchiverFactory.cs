/*
 * Assembles a multiparty conversation archiver and its collaborators for each conversation ID.
 * Long-lived dependencies are validated and stored once. A conversation index helper and a subject
 * formatter are created here and shared by every archiver this factory returns. Each call then
 * builds a new timer, state provider, display-name lookup, remote-user lookup, participants
 * manager and operation buffer. They are wired so that one state provider instance is used by both
 * the archiver and the remote display-name lookup.
 */
namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    using System;
    using Common.Concurrency.Tap;
    using Common.Monitoring;
    using Common.Runtime;
    using Common.Scheduling;
    using Common.Scheduling.Tasks;
    using Common.Utilities;
    using Infrastructure.Exchange.EmailAddress;
    using Infrastructure.Exchange.MailboxServices;
    using Infrastructure.Exchange.Runtime;
    using ActiveDirectory;

    internal sealed class MultipartyConversationArchiverFactory : IMultipartyConversationArchiverFactory
    {
        #region fields

        private readonly IExchangeServicesCoordinator exchangeServicesCoordinator;
        private readonly IDependencyResolver<IEmailAddressResolutionResult> localUserEmailResolver;
        private readonly IActiveDirectoryUserAttributeProvider userAttributeProvider;
        /// <summary>
        /// Period of the regular scheduling policy for every timer this factory creates. It is a
        /// struct, so it has no null check.
        /// </summary>
        private readonly TimeSpan schedulerInterval;
        private readonly IScheduledTaskTimerFactory scheduledTaskTimerFactory;
        private readonly IDependencyResolver<string> localUserIdResolver;
        private readonly IDependencyResolver<string> localUserDisplayNameResolver;
        private readonly IExtendedConversationFormatter conversationXmlFormatter;
        private readonly IConversationFormatter conversationHtmlFormatter;
        private readonly IConversationFormatter conversationSnippetFormatter;
        private readonly IConversationIndexUtilities conversationIndexUtilities;
        private readonly IOperationMonitor operationMonitor;
        private readonly PerformanceCounterBundle counterBundle;
        private readonly IMultipartyConversationSubjectFormatter conversationSubjectFormatter;

        #endregion



        #region construction

        /// <summary>
        /// Initialises a new <see cref="MultipartyConversationArchiverFactory"/> class.
        /// </summary>
        public MultipartyConversationArchiverFactory(IExchangeServicesCoordinator exchangeServicesCoordinator, IDependencyResolver<IEmailAddressResolutionResult> localUserEmailResolver, IActiveDirectoryUserAttributeProvider userAttributeProvider, TimeSpan schedulerInterval, IScheduledTaskTimerFactory scheduledTaskTimerFactory, IDependencyResolver<string> localUserIdResolver, IDependencyResolver<string> localUserDisplayNameResolver, IExtendedConversationFormatter conversationXmlFormatter, IConversationFormatter conversationHtmlFormatter, IConversationFormatter conversationSnippetFormatter, PerformanceCounterBundle counterBundle, IOperationMonitor operationMonitor)
        {
            AssertionHelper.NotNull(exchangeServicesCoordinator, "exchangeServicesCoordinator");
            AssertionHelper.NotNull(localUserEmailResolver, "localUserEmailResolver");
            AssertionHelper.NotNull(userAttributeProvider, "userAttributeProvider");
            AssertionHelper.NotNull(scheduledTaskTimerFactory, "scheduledTaskTimerFactory");
            AssertionHelper.NotNull(localUserIdResolver, "localUserIdResolver");
            AssertionHelper.NotNull(localUserDisplayNameResolver, "localUserDisplayNameResolver");
            AssertionHelper.NotNull(conversationHtmlFormatter, "conversationHtmlFormatter");
            AssertionHelper.NotNull(conversationXmlFormatter, "conversationXmlFormatter");
            AssertionHelper.NotNull(conversationSnippetFormatter, "conversationSnippetFormatter");
            AssertionHelper.NotNull(counterBundle, "counterBundle");
            AssertionHelper.NotNull(operationMonitor, "operationMonitor");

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

            // Created once, so every archiver from this factory shares the same index utilities
            // and subject formatter instances.
            this.conversationIndexUtilities = new ConversationIndexUtilities(new TimestampProvider());
            this.conversationSubjectFormatter = new MultipartyConversationSubjectFormatter();
        }

        #endregion



        #region interface implementations

        public IMultipartyConversationArchiver CreateMultipartyConversationArchiver(string conversationId)
        {
            AssertionHelper.NotNullOrEmpty(conversationId, "conversationId");

            // Each archiver gets its own timer, so conversations are flushed on independent
            // schedules that share the same interval.
            IScheduledTaskTimer scheduledTaskTimer = this.scheduledTaskTimerFactory.CreateScheduledTaskTimer(new RegularSchedulingPolicy(this.schedulerInterval));
            // localUserIdResolver.Dependency is read at once without awaiting its Promise, unlike
            // the participants manager, which awaits its resolvers. This call therefore relies on
            // the local user ID having been resolved already.
            IMultipartyConversationArchiverStateProvider stateProvider = new MultipartyConversationArchiverStateProvider(conversationId, this.localUserIdResolver.Dependency, this.counterBundle);

            // The display-name lookup reads from this same state provider, so names recorded
            // through the archiver's AddOrUpdateParticipant are the ones passed on, together with
            // the directory attribute provider.
            var remoteUserDisplayNameProvider = new MultipartyRemoteUserDisplayNameProvider(stateProvider);
            var remoteUserInfoProvider = new RemoteUserInformationProvider(remoteUserDisplayNameProvider, this.userAttributeProvider);
            // The manager caches one task per remote ID for its lifetime, so later lookups for a
            // participant reuse the first result.
            IConversationParticipantsInformationManager participantsInfoManager = new ConversationParticipantsInformationManager(this.localUserEmailResolver, this.localUserDisplayNameResolver, remoteUserInfoProvider);

            // Each archiver receives a new buffer built with a limit of 1, so buffering is per
            // conversation and not shared across conversations.
            return new MultipartyConversationArchiver(stateProvider, this.localUserEmailResolver, participantsInfoManager, scheduledTaskTimer, new MaxLimitAsyncOperationBuffer(1), this.exchangeServicesCoordinator, this.conversationXmlFormatter, this.conversationHtmlFormatter, this.conversationSnippetFormatter, this.conversationIndexUtilities, this.conversationSubjectFormatter, this.counterBundle, this.operationMonitor);
        }

        #endregion
    }
}
