/*
 * Watches composing states for one conversation, given by ID. It hands the abstract
 * composing-states base a one-element ID sequence and treats two instances as equal when their IDs
 * match ignoring case.
 */
using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    internal sealed class ConversationComposingStatesSubscription : AbstractComposingStatesSubscription
    {
        private readonly string conversationId;

        public ConversationComposingStatesSubscription(string conversationId,
            IPersistentResponseGenerator responseGenerator)
            : base(responseGenerator)
        {
            // Only null is rejected; an empty string is accepted here.
            AssertionHelper.NotNull(conversationId, "conversationId");

            this.conversationId = conversationId;
        }

        protected override IEnumerable<string> SubscribedConversationIds
        {
            get { return EnumerableUtilities.ToEnumerable(conversationId); }
        }

        public override bool Equals(ISubscription other)
        {
            var otherSubscription = other as ConversationComposingStatesSubscription;
            // Ordinal and case-insensitive: "Chat-A" and "chat-a" count as the same subscription.
            return otherSubscription != null &&
                   conversationId.Equals(otherSubscription.conversationId, StringComparison.OrdinalIgnoreCase);
        }
    }
}
