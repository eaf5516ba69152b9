namespace CaldaVex.Core.FrontEnd.UserServices.Model.Filters
{
    using System;

    using CaldaVex.Core.Common.Concurrency;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Groups;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;

    /// <summary>
    ///  Defines a message matcher which can be used to determine whether or not the current user has been mentioned in a message within a conversation.
    ///  
    ///  Matching is restricted to messages within joined (top-level) groups.
    /// </summary>
    internal sealed class MyMentionsMessageMatcher : IMessageMatcher
    {
        private readonly ISessionStateModel sessionStateModel;

        private readonly IGroupModelCollection groupsModel;
        private readonly IMentionMatcher mentionMatcher;
        
        /// <summary>
        ///  Initializes a new instance of the <see cref="MyMentionsMessageMatcher" /> so that it
        ///  can be used to match messages containing mention of the current user.
        /// </summary>
        public MyMentionsMessageMatcher(ISessionStateModel sessionStateModel, IGroupModelCollection groupsModel, IMentionMatcher mentionMatcher)
        {
            AssertionHelper.NotNull(sessionStateModel, nameof(sessionStateModel));
            AssertionHelper.NotNull(groupsModel, nameof(groupsModel));
            AssertionHelper.NotNull(mentionMatcher, nameof(mentionMatcher));

            this.sessionStateModel = sessionStateModel;

            this.groupsModel = groupsModel;
            this.mentionMatcher = mentionMatcher;
        }

        /// <see cref="IMessageMatcher.Reconfigured" />
        public event EventHandler<EventArgs> Reconfigured
        {
            // Subscriptions are ignored, so this event is never raised and handlers added to it
            // are not kept.
            add
            {
                /* NOP as there is never any child models to propagate events for. */
            }

            remove
            {
                /* NOP as there is never any child models to propagate events for. */
            }
        }

        /// <see cref="IDisposable.Dispose" />
        public void Dispose()
        {
            /* NOP as there is nothing to be disposed of in this matcher. */
        }

        /// <see cref="IMessageMatcher.IsMatch(string, ConversationMessageItem)" />
        public bool IsMatch(string conversationId, ConversationMessageItem message)
        {
            AssertionHelper.NotNull(conversationId, nameof(conversationId));
            AssertionHelper.NotNull(message, nameof(message));

            // The group check runs first, so messages from conversations outside the joined groups
            // are never searched for mentions.
            return IsMatch(conversationId)
                && sessionStateModel.LocalUserId != null
                && mentionMatcher.ContainsMention(sessionStateModel.LocalUserId, message);
        }

        /// <see cref="IMessageMatcher.IsMatch(string)" />
        public bool IsMatch(string conversationId)
        {
            AssertionHelper.NotNull(conversationId, nameof(conversationId));

            /* Message matching is only supported for joined (top-level) groups, so we must check explicitly. */
            return groupsModel.HasModel(conversationId) && !groupsModel.GetModel(conversationId).State.IsInternalGroupState();
        }
    }
}
