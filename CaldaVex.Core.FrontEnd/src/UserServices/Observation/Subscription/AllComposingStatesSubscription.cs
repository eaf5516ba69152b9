/*
 * Builds a composing-state subscription that spans every private chat and every multiparty chat.
 * It supplies the conversation ID list that the abstract composing-states base consumes, drawing
 * it from two model collections passed in at construction. Any two instances compare equal.
 */
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChats;
using CaldaVex.Core.FrontEnd.UserServices.Model.PrivateChats;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    internal sealed class AllComposingStatesSubscription : AbstractComposingStatesSubscription
    {
        private readonly IPrivateChatStateModelCollection privateChatStateModelCollection;
        private readonly IMultipartyChatModelCollection multipartyChatModelCollection;

        public AllComposingStatesSubscription(IPersistentResponseGenerator responseGenerator,
            IPrivateChatStateModelCollection privateChatStateModelCollection,
            IMultipartyChatModelCollection multipartyChatModelCollection)
            : base(responseGenerator)
        {
            AssertionHelper.NotNull(privateChatStateModelCollection, "privateChatStateModelCollection");
            AssertionHelper.NotNull(multipartyChatModelCollection, "multipartyChatModelCollection");

            this.privateChatStateModelCollection = privateChatStateModelCollection;
            this.multipartyChatModelCollection = multipartyChatModelCollection;
        }

        /// <summary>
        /// Concat is lazy and keeps duplicates: both collections are read each time the property is
        /// enumerated, and an ID present in both would appear twice.
        /// </summary>
        protected override IEnumerable<string> SubscribedConversationIds
        {
            // All private and multiparty composing states.
            get { return privateChatStateModelCollection.ModelIds.Concat(multipartyChatModelCollection.ModelIds); }
        }

        public override bool Equals(ISubscription other)
        {
            return other is AllComposingStatesSubscription;
        }
    }
}
