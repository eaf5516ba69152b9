using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    /// <summary>
    /// Device-wide unread-count subscription. Equals matches any instance of this type, so Distinct
    /// keeps only one of them when subscriptions are merged.
    /// </summary>
    internal sealed class GlobalConversationUnreadCountSubscription : AbstractBaseSubscription
    {
        private readonly ISessionModel sessionModel;

        public GlobalConversationUnreadCountSubscription(
            IPersistentResponseGenerator responseGenerator, ISessionModel sessionModel) :
                base(responseGenerator)
        {
            this.sessionModel = sessionModel;
        }
        
        /// <summary>
        /// Synchronized only once every loaded conversation's message model has HistoryLoaded or
        /// HistoryDisabled; with no conversation models, All returns true.
        /// </summary>
        public override bool IsSynchronized
        {
            get
            {
                return sessionModel.ConversationMessages.ModelIds.All(
                    cid => sessionModel.ConversationMessages.GetModel(cid).State == ConversationMessagesModelState.HistoryLoaded ||
                     sessionModel.ConversationMessages.GetModel(cid).State == ConversationMessagesModelState.HistoryDisabled);
            }
        }

        public override IEnumerable<IPersistentResponse> FlushUnreadCountChangedResponses()
        {
            return ResponseGenerator.FlushGlobalConversationUnreadInformationResponses();
        }

        public override IEnumerable<IPersistentResponse> FlushUnreadCountChangedResponses(string conversationId)
        {
            // The single id is wrapped as a one-element sequence because the generator flushes
            // unread information for a set of conversations.
            return ResponseGenerator.FlushConversationUnreadInformationResponses(conversationId.ToEnumerable());
        }

        public override IEnumerable<IPersistentResponse> FlushSynchronizationResponses()
        {
            // Synchronization sends the same global unread information as an unread-count change.
            return ResponseGenerator.FlushGlobalConversationUnreadInformationResponses();
        }

        public override bool Equals(ISubscription other)
        {
            return other is GlobalConversationUnreadCountSubscription;
        }

        public override string ToString()
        {
            return "[Global Conversation Unread Count Subscription]";
        }
    }
}
