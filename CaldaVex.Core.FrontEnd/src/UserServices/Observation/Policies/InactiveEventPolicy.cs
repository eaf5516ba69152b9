/*
 * Supplies the event handling used while session observation is inactive. Every event goes to
 * BaseEventPolicy first. Extra responses from the persistent response generator are queued in only
 * two cases: an error event that is not a disconnection, and a kick of the local user from a
 * group. The activity time is fixed when the policy is built.
 */
using System;

using CaldaVex.Core.Common.Utilities;

using CaldaVex.Core.FrontEnd.Compatibility.Connectors;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Events;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;


namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Policies {

    internal sealed class InactiveEventPolicy : BaseEventPolicy {

        /// <remarks>
        /// Gets the last activity as the initialisation time since by being inactive the session cannot become idle.
        /// </remarks>
        public override DateTimeOffset LastActivity { get; }


        public InactiveEventPolicy(
            ISessionModel sessionModel, IModelUpdater modelUpdater,
            IPersistentResponseGenerator persistentResponseGenerator, IPersistentResponseManager responseManager,
            ICoupledConnector<Compatibility.Connectors.IConnector, Collaboration.Connectors.IConnector> connector, IUserInfoManager userInfoManager,
            ITimestampProvider timestampProvider )
            : base( sessionModel, modelUpdater, persistentResponseGenerator, responseManager, connector, userInfoManager ) {
            // Read once here and never changed afterwards, so the policy reports the same activity
            // time for its whole lifetime.
            LastActivity = timestampProvider.GetDateTimeOffset();
        }
        

        public override void Handle( ErrorEvent errorEvent ) {
            base.Handle( errorEvent );

            // Ordinal comparison against the enum name. An error whose text is exactly the
            // Disconnected name produces no responses, while any other text, including a different
            // casing, does.
            if (string.Equals(errorEvent.Error, ErrorType.Disconnected.ToString(), StringComparison.Ordinal) == false) {
                var errorResponses = PersistentResponseGenerator.GenerateResponses( errorEvent );
                EnqueueResponses( errorResponses );
            }
        }
        
        public override void Handle( GroupLeaveEvent groupLeaveEvent ) {
            base.Handle( groupLeaveEvent );

            // Both conditions must hold. A kick of another user, or a non-kick leave by the local
            // user, only gets the base handling.
            if( groupLeaveEvent.Reason == GroupLeaveReason.Kicked && IsLocalUser( groupLeaveEvent.UserId ) ) {
                var errorResponses = PersistentResponseGenerator.GenerateKickedErrorResponses( groupLeaveEvent );
                EnqueueResponses( errorResponses );
            }
        }
    }
}
