using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    /// <summary>
    /// Represents a subscription for group conversation content.
    /// </summary>
    internal abstract class AbstractGroupConversationsSubscription : AbstractConversationsSubscription
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractGroupConversationsSubscription"/> class.
        /// </summary>
        /// <param name="responseGenerator">
        /// The response generator to use to create new responses.
        /// </param>
        /// <param name="userInfoManager">
        /// The user info manager.
        /// </param>
        /// <param name="sessionModel">
        /// The session model.
        /// </param>
        protected AbstractGroupConversationsSubscription(IPersistentResponseGenerator responseGenerator, IUserInfoManager userInfoManager, ISessionModel sessionModel)
            : base(responseGenerator, userInfoManager, sessionModel)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Flushes all the group update responses.
        /// </summary>
        /// <param name="groupId">
        /// The group ID.
        /// </param>
        /// <returns>
        /// The group update responses.
        /// </returns>
        public override IEnumerable<IPersistentResponse> FlushGroupUpdatedResponses(string groupId)
        {
            // Filter out chats that this subscription doesn't subscribe to.
            if (!IsConversationApplicable(groupId))
            {
                return Enumerable.Empty<IPersistentResponse>();
            }

            return this.ResponseGenerator.FlushGroupUpdateResponses(groupId);
        }
        #endregion

        #region Overridden Methods

        /// <summary>
        /// Flushes an implementation specific set of synchronization responses.
        /// </summary>
        /// <remarks>
        /// Implementations of <b>GenerateSynchronizationResponsesImplementationSpecific</b> are expected to
        /// promptly post responses via the <see cref="IPersistentResponseQueue"/> for an implementation specific set of resources.
        /// </remarks>
        /// <param name="conversationId">
        /// The ID of the conversation for which to get synchronization responses.
        /// </param>
        protected override IEnumerable<IPersistentResponse> FlushSynchronizationResponses(string conversationId)
        {
            AssertionHelper.NotNull(conversationId, "conversationId");

            IEnumerable<IPersistentResponse> synchronizationResponses = Enumerable.Empty<IPersistentResponse>();

            if (!this.SessionModel.Groups.HasModel(conversationId))
            {
                return synchronizationResponses;
            }

            synchronizationResponses = base.FlushSynchronizationResponses(conversationId);

            synchronizationResponses = this.ResponseGenerator.FlushGroupUpdateResponses(conversationId).Concat(synchronizationResponses);

            return synchronizationResponses;
        }

        #endregion
    }
}
