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
    /// Abstract implementation of <see cref="ISubscription"/> that covers basic conversation
    /// message, information and user updates for multiparty chat subscriptions.
    /// </summary>
    internal abstract class AbstractMultipartyConversationsSubscription : AbstractConversationsSubscription
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="AbstractMultipartyConversationsSubscription"/>.
        /// </summary>
        /// <param name="responseGenerator">Instance of <see cref="IPersistentResponseGenerator"/> to use generating responses.</param>
        /// <param name="userInfoManager">Instance of <see cref="IUserInfoManager"/> containing information about users of interest.</param>
        /// <param name="sessionModel">Instance of <see cref="ISessionModel"/> tracking the conversations for this subscription.</param>
        protected AbstractMultipartyConversationsSubscription(IPersistentResponseGenerator responseGenerator, IUserInfoManager userInfoManager, ISessionModel sessionModel)
            : base(responseGenerator, userInfoManager, sessionModel)
        { }

        #endregion // Constructors

        #region ISubscription Members  
        
        /// <summary>
        /// Gets the collection of current <see cref="IPersistentResponse"/> for changes to the given multiparty chat
        /// since the last time method was called.
        /// </summary>
        /// <param name="multipartyChatId">Id of multiparty chat with updated metadata.</param>
        /// <returns>Collection of responses for changes since last call.</returns>
        public override IEnumerable<IPersistentResponse> FlushMultipartyChatUpdatedResponses(string multipartyChatId)
        {
            // Unlike the chat info subscription, an empty id is rejected here, and applicability
            // is decided by the subclass.
            AssertionHelper.NotNullOrEmpty(multipartyChatId, "multipartyChatId");

            if (!this.IsConversationApplicable(multipartyChatId))
            {
                return Enumerable.Empty<IPersistentResponse>();
            }

            return this.ResponseGenerator.FlushMultipartyChatUpdateResponses(multipartyChatId);
        }

        #endregion // ISubscription Members

        #region Protected Methods

        /// <summary>
        /// Gets synchronization responses for a conversation involved with this subscription.
        /// </summary>
        /// <param name="conversationId">Conversation id of interest to this subscription.</param>
        /// <returns>Synchronization responses for requested conversation.</returns>
        protected override IEnumerable<IPersistentResponse> FlushSynchronizationResponses(string conversationId)
        {
            AssertionHelper.NotNull(conversationId, "conversationId");

            IEnumerable<IPersistentResponse> responses = Enumerable.Empty<IPersistentResponse>();
            // A multiparty conversation is synchronized only if the chat model exists, even when a
            // messages model is present.
            if (!this.SessionModel.MultipartyChats.HasModel(conversationId))
            {
                return responses;
            }

            responses = base.FlushSynchronizationResponses(conversationId);

            IEnumerable<IPersistentResponse> multipartyChatUpdateResponses = this.ResponseGenerator.FlushMultipartyChatUpdateResponses(conversationId);
            // Chat details are placed ahead of the conversation responses, so the client knows the
            // chat before its messages and users.
            responses = multipartyChatUpdateResponses.Concat(responses);

            return responses;
        }

        #endregion // Protected Methods
    }
}
