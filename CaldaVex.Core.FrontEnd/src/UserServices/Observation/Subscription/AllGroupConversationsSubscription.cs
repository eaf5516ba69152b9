using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    /// <summary>
    /// Represents a subscription for all group feed content.
    /// </summary>
    internal sealed class AllGroupConversationsSubscription : AbstractGroupConversationsSubscription
    {
        private readonly IChatTypeResolver chatTypeResolver;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AllGroupConversationsSubscription"/> class.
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
        public AllGroupConversationsSubscription(IPersistentResponseGenerator responseGenerator, IUserInfoManager userInfoManager, ISessionModel sessionModel, IChatTypeResolver chatTypeResolver)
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
            get { return SessionModel.Groups.ModelIds; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Determines whether the specified System.Object is equal to the current System.Object.
        /// </summary>
        /// <param name="other">
        /// The object to compare with the current object.
        /// </param>
        public override bool Equals(ISubscription other)
        {
            return other is AllGroupConversationsSubscription;
        }

        /// <summary>
        /// Returns a human-readable description of the <see cref="AllGroupConversationsSubscription"/> instance.
        /// </summary>
        /// <returns>
        /// A human-readable description of the <see cref="AllGroupConversationsSubscription"/> instance.
        /// </returns>
        public override string ToString()
        {
            return "[AllGroupConversationsSubscription]";
        }

        /// <summary>
        /// Determines if the given conversation ID represents a conversation that is applicable to this subscription type.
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
            return this.chatTypeResolver.GetChatType(conversationId) == ChatType.Group;
        }

        #endregion
    }
}
