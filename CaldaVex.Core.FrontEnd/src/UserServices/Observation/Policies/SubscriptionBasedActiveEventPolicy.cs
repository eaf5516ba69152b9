using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.FrontEnd.Compatibility.Connectors;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Events;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;
using System;
using System.Collections.Generic;
using System.Linq;
using CompatibilityConnector = CaldaVex.Core.FrontEnd.Compatibility.Connectors.IConnector;
using CollaborationConnector = CaldaVex.Core.Collaboration.Connectors.IConnector;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Policies
{
    /// <summary>
    /// Defines a policy that is able to respond to channel events in response to actual user subscription
    /// states.
    /// </summary>
    internal sealed class SubscriptionBasedActiveEventPolicy : BaseEventPolicy
    {
        #region Fields

        /// <summary>
        /// The <see cref="ISubscriptionManager"/> for the policy.
        /// </summary>
        private readonly ISubscriptionManager subscriptionManager;

        /// <summary>
        /// The <see cref="ISynchronizationManager "/> for the policy.
        /// </summary>
        private readonly ISynchronizationManager synchronizationManager;

        /// <summary>
        /// The <see cref="ITimestampProvider"/> for the policy.
        /// </summary>
        private readonly ITimestampProvider timestampProvider;

        /// <summary>
        /// The <see cref="IObservationState"/> for the policy.
        /// </summary>
        private readonly IObservationState observationState;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the SubscriptionBasedActiveEventPolicy class with the
        /// given arguments.
        /// </summary>
        /// <param name="subscriptionManager">
        /// An <see cref="ISubscriptionManager"/> that handles subscription updates.
        /// </param>
        /// <param name="synchronizationManager">
        /// An <see cref="ISynchronizationManager"/> that handles synchronization event updates.
        /// </param>
        /// <param name="sessionModel">
        /// The <see cref="ISessionModel"/> that provides session state to the policy.
        /// </param>
        /// <param name="modelUpdater">
        /// The <see cref="IModelUpdater"/> that can be used to update the model.
        /// </param>
        /// <param name="persistentResponseGenerator">
        /// An <see cref="IPersistentResponseGenerator"/> that converts events into persistent responses.
        /// </param>
        /// <param name="responseManager">
        /// An <see cref="IPersistentResponseManager"/> that manages sending of persistent responses.
        /// </param>
        /// <param name="connector">
        /// The <see cref="ICoupledConnector{CompatibilityConnector, CollaborationConnector}"/> that can be used to send requests to the
        /// back-end server.
        /// </param>
        /// <param name="userInfoManager">
        /// The <see cref="IUserInfoManager"/> that provides user information management operations.
        /// </param>
        /// <param name="timestampProvider">The <see cref="ITimestampProvider"/> to create timestamps with.</param>
        /// <param name="observationState">An <see cref="IObservationState"/> that manages the state of message processing.</param>
        public SubscriptionBasedActiveEventPolicy(ISubscriptionManager subscriptionManager, ISynchronizationManager synchronizationManager, ISessionModel sessionModel, IModelUpdater modelUpdater,
            IPersistentResponseGenerator persistentResponseGenerator, IPersistentResponseManager responseManager, ICoupledConnector<CompatibilityConnector, CollaborationConnector> connector,
            IUserInfoManager userInfoManager, ITimestampProvider timestampProvider, IObservationState observationState)
            : base(sessionModel, modelUpdater, persistentResponseGenerator, responseManager, connector, userInfoManager)
        {
            AssertionHelper.NotNull(subscriptionManager, "subscriptionManager");
            AssertionHelper.NotNull(synchronizationManager, "synchronizationManager");
            AssertionHelper.NotNull(timestampProvider, "timestampProvider");
            AssertionHelper.NotNull(observationState, "observationState");

            this.subscriptionManager = subscriptionManager;
            this.synchronizationManager = synchronizationManager;
            this.timestampProvider = timestampProvider;
            this.observationState = observationState;
        }

        #endregion

        #region Properties

        /// <inheritdoc/>
        public override DateTimeOffset LastActivity
        {
            get
            {
                return this.timestampProvider.GetDateTimeOffset();
            }
        }

        #endregion

        #region Methods

        /// <inheritdoc/>
        public override void Handle(ChatRequestReceivedEvent chatRequestReceivedEvent)
        {
            // The base handler runs first so any model updates it makes are already in place when
            // the queued user updates for the requester are flushed.
            base.Handle(chatRequestReceivedEvent);
            this.FlushAndSendResponses(() => { return this.subscriptionManager.FlushUserUpdatedResponses(chatRequestReceivedEvent.RequesterId); });
        }

        /// <inheritdoc/>
        public override void Handle(ErrorEvent errorEvent)
        {
            base.Handle(errorEvent);

            // The error responses are generated inside the flush function, so they are only
            // produced and sent when observation is ready for responses; otherwise the error is
            // not reported to the user at all.
            this.FlushAndSendResponses(() =>
                {
                    var groupParticipantsResponses = Enumerable.Empty<IPersistentResponse>();
                    // Errors are matched by ordinal comparison against the enum names, so only an
                    // exact, case-sensitive match of the join or leave failure names flushes the
                    // group updates for the error's destination.
                    if (string.Equals(errorEvent.Error, ErrorType.GroupJoinFailed.ToString(), StringComparison.Ordinal)
                        || string.Equals(errorEvent.Error, ErrorType.GroupLeaveFailed.ToString(), StringComparison.Ordinal))
                    {
                        groupParticipantsResponses = this.subscriptionManager.FlushGroupUpdatedResponses(errorEvent.Destination);
                    }

                    // The error responses come before any group updates, so the user sees the
                    // failure before the group state that follows from it.
                    return PersistentResponseGenerator.GenerateResponses(errorEvent).Concat(groupParticipantsResponses);
                });
        }

        /// <inheritdoc/>
        public override void Handle(GroupDirectoryListEvent groupDirectoryListEvent)
        {
            // No base handling runs for directory lists; the responses are produced directly from
            // the event by the subscription manager.
            this.FlushAndSendResponses(() => { return this.subscriptionManager.GenerateGroupDirectoryListResponses(groupDirectoryListEvent); });
        }

        /// <inheritdoc/>
        public override void Handle(GroupJoinedEvent groupJoinedEvent)
        {
            base.Handle(groupJoinedEvent);
            // Group updates are flushed before participant updates for the same group, so the
            // group state is sent ahead of its membership.
            this.FlushAndSendResponses(() => { return this.subscriptionManager.FlushGroupUpdatedResponses(groupJoinedEvent.GroupId).Concat(this.subscriptionManager.FlushGroupParticipantsUpdatedResponses(groupJoinedEvent.GroupId)); });
        }

        /// <inheritdoc/>
        public override void Handle(GroupLeaveEvent groupLeaveEvent)
        {
            base.Handle(groupLeaveEvent);
            this.FlushAndSendResponses(() => { return this.subscriptionManager.FlushGroupUpdatedResponses(groupLeaveEvent.GroupId).Concat(this.subscriptionManager.FlushGroupParticipantsUpdatedResponses(groupLeaveEvent.GroupId)); });
        }

        /// <inheritdoc/>
        public override void Handle(GroupMemberModeEvent groupMemberModeEvent)
        {
            base.Handle(groupMemberModeEvent);
            FlushAndSendResponses(() => { return subscriptionManager.FlushGroupUpdatedResponses(groupMemberModeEvent.GroupId); });
        }

        /// <inheritdoc/>
        public override void Handle(PreferencesEvent preferencesEvent)
        {
            base.Handle(preferencesEvent);
            this.FlushAndSendResponses(() => { return this.subscriptionManager.FlushDesktopGroupsUpdatedResponses(); });
        }

        /// <inheritdoc/>
        public override void Handle(QuitEvent quitEvent)
        {
            base.Handle(quitEvent);
            // Participant updates are flushed for every group still held in the session model, so
            // each group can report the quitting user's departure.
            this.FlushAndSendResponses(() => { return this.SessionModel.Groups.ModelIds.SelectMany(this.subscriptionManager.FlushGroupParticipantsUpdatedResponses); });
        }

        /// <inheritdoc/>
        public override void Handle(UserDirectoryListEvent userDirectoryListEvent)
        {
            // As with group directory lists, no base handling runs; the responses are built
            // straight from the event.
            this.FlushAndSendResponses(() => { return this.subscriptionManager.GenerateUserDirectoryListResponses(userDirectoryListEvent); });
        }

        /// <summary>
        /// Scalped method that provides common logic around flushing updates via the provided flushFunc
        /// and sending all resulting responses to the back-end server.
        /// </summary>
        /// <param name="flushFunc">The func that generates updates responses.</param>
        private void FlushAndSendResponses(Func<IEnumerable<IPersistentResponse>> flushFunc)
        {
            // When observation is not ready, nothing is flushed and the flush function is never
            // called, so queued updates and synchronization responses stay with their managers for
            // a later event.
            if (!this.observationState.IsReadyForResponses)
            {
                return;
            }

            // The flush function is evaluated lazily here, so any flush inside it happens only
            // after the readiness check has passed.
            foreach (var persistentResponse in flushFunc())
            {
                this.ResponseManager.SendPersistentResponse(persistentResponse);
            }

            // Synchronization responses always follow the event's own responses, so they are sent
            // after whatever the event produced.
            this.FlushSynchronizationResponses();
        }

        /// <summary>
        /// Flushes performed event responses from the synchronization manager.
        /// </summary>
        private void FlushSynchronizationResponses()
        {
            foreach (IPersistentResponse persistentResponse in this.synchronizationManager.FlushSynchronizationResponses())
            {
                this.ResponseManager.SendPersistentResponse(persistentResponse);
            }
        }
        #endregion
    }
}
