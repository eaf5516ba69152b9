using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model.Groups;
using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    /// <summary>
    /// Covers hashtags in every chat that has a group model; the chat set follows that collection
    /// as it changes.
    /// </summary>
    internal sealed class AllHashtagsSubscription : AbstractHashtagsSubscription
    {
        private readonly IGroupModelCollection groupsModel;

        public AllHashtagsSubscription(IGroupModelCollection groupsModel, IConversationMessagesModelCollection conversationMessagesModelCollection, IPersistentResponseGenerator responseGenerator)
            : base(conversationMessagesModelCollection, responseGenerator)
        {
            AssertionHelper.NotNull(groupsModel, "groupsModel");
            this.groupsModel = groupsModel;
        }

        protected override IEnumerable<string> SubscribedChatIds
        {
            get { return groupsModel.ModelIds; }
        }

        public override bool Equals(ISubscription other)
        {
            // Every instance of this type is equal to every other, so only one is kept per session
            // whatever models it was given.
            return other is AllHashtagsSubscription;
        }

        public override string ToString()
        {
            return "[AllHashtagsSubscription]";
        }
    }
}
