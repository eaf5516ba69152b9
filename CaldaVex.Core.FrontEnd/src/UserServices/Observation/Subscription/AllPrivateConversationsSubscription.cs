using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Users;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    /// <summary>
    /// Represents a subscription for all private conversation content.
    /// </summary>
    internal sealed class AllPrivateConversationsSubscription : AbstractPrivateConversationsSubscription
    {
        private readonly IChatTypeResolver chatTypeResolver;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AllPrivateConversationsSubscription"/> class.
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
        /// <param name="chatTypeResolver">
        /// The chat type resolver.
        /// </param>
        public AllPrivateConversationsSubscription(IPersistentResponseGenerator responseGenerator, IUserInfoManager userInfoManager, ISessionModel sessionModel, IChatTypeResolver chatTypeResolver)
            : base(responseGenerator, userInfoManager, sessionModel)
        {
            AssertionHelper.NotNull(chatTypeResolver, "chatTypeResolver");
            this.chatTypeResolver = chatTypeResolver;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the IDs of the chats that this conversations subscription subscribes to.
        /// </summary>
        protected override IEnumerable<string> SubscribedConversationIds
        {
            get { return base.SessionModel.PrivateChatStates.ModelIds; }
        }

        #endregion

        #region Public Overridden Methods

        /// <summary>
        /// Determines whether the specified System.Object is equal to the current System.Object.
        /// </summary>
        /// <param name="other">
        /// The object to compare with the current object.
        /// </param>
        public override bool Equals(ISubscription other)
        {
            return other is AllPrivateConversationsSubscription;
        }

        /// <summary>
        /// Returns a human-readable description of the <see cref="AllPrivateConversationsSubscription"/> instance.
        /// </summary>
        /// <returns>
        /// A human-readable description of the <see cref="AllPrivateConversationsSubscription"/> instance.
        /// </returns>
        public override string ToString()
        {
            return "[All Private Conversations Subscription]";
        }

        /// <summary>
        /// Determines if the given conversation ID represents a conversation that is applicable to the subscription type.
        /// </summary>
        /// <param name="conversationId">
        /// The conversation ID to check.
        /// </param>
        /// <returns>
        /// True if the conversation is applicable; false otherwise.
        /// </returns>
        protected override bool IsConversationApplicable(string conversationId)
        {
            AssertionHelper.NotNullOrEmpty(conversationId, "conversationId");
            return this.chatTypeResolver.GetChatType(conversationId) == ChatType.Private;
        }
        #endregion
    }
}
