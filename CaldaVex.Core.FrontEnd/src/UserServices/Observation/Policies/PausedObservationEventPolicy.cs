using System;
using System.Diagnostics.CodeAnalysis;
using CaldaVex.Core.Common;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.Compatibility.Connectors;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Events;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Policies
{
    /// <summary>
    /// Defines a <see cref="IEventPolicy"/> in which events are kept synchronized in the context that observation is in
    /// a "paused" state and consider user inactively.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Mirror of ActiveObservationEventPolicy.")]
    internal sealed class PausedObservationEventPolicy : BaseEventPolicy
    {
        /// <summary>
        /// The time observation was paused, taken from the timestamp provider.
        /// </summary>
        private readonly DateTimeOffset pausedTime;

        /// <summary>
        /// The time of the pause stands in for real activity tracking while observation is paused.
        /// </summary>
        public PausedObservationEventPolicy(
            ISessionModel sessionModel, IModelUpdater modelUpdater,
            IPersistentResponseGenerator persistentResponseGenerator, IPersistentResponseManager responseManager,
            ICoupledConnector<IConnector, Collaboration.Connectors.IConnector> connector,
            IUserInfoManager userInfoManager, ITimestampProvider timestampProvider) : base(sessionModel, modelUpdater,
                persistentResponseGenerator, responseManager, connector, userInfoManager)
        {
            pausedTime = timestampProvider.GetDateTimeOffset();
        }

        /// <summary>
        /// Gets the last activity time.
        /// </summary>
        public override DateTimeOffset LastActivity
        {
            // Reports the time of the pause, as the paused user is inactive, so a session that stays
            // paused expires once the inactivity timeout passes.
            get { return pausedTime; }
        }

        /// <summary>
        /// Handles a <see cref="ErrorEvent"/>.
        /// </summary>
        /// <param name="errorEvent">The <see cref="ErrorEvent"/>.</param>
        public override void Handle(ErrorEvent errorEvent)
        {
            // Base handling runs first, so responses produced here are queued after whatever the
            // base has done.
            base.Handle(errorEvent);

            // A Disconnected error is matched by its enum name, ordinally; it gets no error
            // response here, only the base handling.
            if (String.Equals(errorEvent.Error, ErrorType.Disconnected.ToString(), StringComparison.Ordinal)) return;

            var responses = PersistentResponseGenerator.GenerateResponses(errorEvent);
            this.EnqueueResponses(responses);
        }

        /// <summary>
        /// Handles a <see cref="GroupLeaveEvent"/>.
        /// </summary>
        /// <param name="groupLeaveEvent">The <see cref="GroupLeaveEvent"/>.</param>
        public override void Handle(GroupLeaveEvent groupLeaveEvent)
        {
            base.Handle(groupLeaveEvent);
            
            // We only need to update state when the current user was kicked from the group, since in all other cases
            // we either left the group ourselves, or receive many other events (eg. PrivateChatStateChangedEvent).
            if (groupLeaveEvent.Reason == GroupLeaveReason.Kicked && IsLocalUser(groupLeaveEvent.UserId))
            {
                var responses = PersistentResponseGenerator.GenerateKickedErrorResponses(groupLeaveEvent);
                EnqueueResponses(responses);
            }
        }
    }
}
