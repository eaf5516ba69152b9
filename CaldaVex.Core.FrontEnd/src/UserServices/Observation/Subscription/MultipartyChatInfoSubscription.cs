/*
 * Subscribes to multiparty chat info for a single chat fixed at construction. It gives the
 * abstract chat-info base a one-element ID list and a filter that accepts only that chat, so the
 * same ID string drives both what is flushed and what is accepted. Two instances are equal when
 * their chat IDs match ignoring case.
 */
using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChatParticipants;
using CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChats;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    internal sealed class MultipartyChatInfoSubscription : AbstractMultipartyChatInfoSubscription
    {
        /// <summary>
        /// Set once in the constructor and used by the ID list, equality, ToString and the
        /// applicability filter.
        /// </summary>
        private readonly string subscribedMultipartyChatId;

        public MultipartyChatInfoSubscription(string subscribedMultipartyChatId,
            IMultipartyChatModelCollection multipartyChatModel,
            IMultipartyChatParticipantsModelCollection multipartyChatParticipants,
            IPersistentResponseGenerator responseGenerator, IUserInfoManager userInfoManager)
            : base(multipartyChatModel, multipartyChatParticipants, responseGenerator, userInfoManager)
        {
            // Rejects null only, so an empty ID would still be accepted.
            AssertionHelper.NotNull(subscribedMultipartyChatId, "subscribedMultipartyChatId");

            this.subscribedMultipartyChatId = subscribedMultipartyChatId;
        }

        protected override IEnumerable<string> SubscribedMultipartyChatIds
        {
            get { return EnumerableUtilities.ToEnumerable(subscribedMultipartyChatId); }
        }

        public override bool Equals(ISubscription other)
        {
            var otherSubscription = other as MultipartyChatInfoSubscription;
            return otherSubscription != null &&
                   subscribedMultipartyChatId.Equals(otherSubscription.subscribedMultipartyChatId,
                       StringComparison.OrdinalIgnoreCase);
        }

        public override string ToString()
        {
            return "[Multiparty Chat Info Subscription: Multiparty Chat ID='" + subscribedMultipartyChatId + "']";
        }

        protected override bool IsConversationApplicable(string conversationId)
        {
            // Ordinal and case-insensitive, so "Room1" matches "ROOM1"; a null conversationId
            // yields false.
            return subscribedMultipartyChatId.Equals(conversationId, StringComparison.OrdinalIgnoreCase);
        }
    }
}
