using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model.GroupParticipants;
using CaldaVex.Core.FrontEnd.UserServices.Model.Groups;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    /// <summary>
    /// Represents a subscription for group info.
    /// </summary>
    internal sealed class AllGroupInfoSubscription : AbstractGroupInfoSubscription
    {
        private readonly IChatTypeResolver chatTypeResolver;
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AllGroupInfoSubscription"/> class.
        /// </summary>
        /// <param name="groupsModel">
        /// The groups model.
        /// </param>
        /// <param name="userInfoManager">
        /// The user info manager.
        /// </param>
        /// <param name="groupParticipantsModelCollection">
        /// The group participants model collection.
        /// </param>
        /// <param name="responseGenerator">
        /// The response generator to use to create new responses.
        /// </param>
        /// <param name="chatTypeResolver">
        /// The chat type resolver.
        /// </param>
        public AllGroupInfoSubscription(IGroupModelCollection groupsModel, IGroupParticipantsModelCollection groupParticipantsModelCollection, IUserInfoManager userInfoManager, IPersistentResponseGenerator responseGenerator, IChatTypeResolver chatTypeResolver)
            : base(groupsModel, groupParticipantsModelCollection, userInfoManager, responseGenerator)
        {
            AssertionHelper.NotNull(chatTypeResolver, "chatTypeResolver");
            this.chatTypeResolver = chatTypeResolver;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets a subscribed-to group ID.
        /// </summary>
        protected override IEnumerable<string> SubscribedGroupIds
        {
            get { return GroupsModel.ModelIds; }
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
            return other is AllGroupInfoSubscription;
        }

        /// <summary>
        /// Returns a human-readable description of the <see cref="AllGroupInfoSubscription"/> instance.
        /// </summary>
        /// <returns>
        /// A human-readable description of the <see cref="AllGroupInfoSubscription"/> instance.
        /// </returns>
        public override string ToString()
        {
            return "[AllGroupInfoSubscription]";
        }

        /// <summary>
        /// Determines if the given group ID represents a group that is applicable to this subscription type.
        /// </summary>
        /// <param name="conversationId">
        /// The group ID to check.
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
