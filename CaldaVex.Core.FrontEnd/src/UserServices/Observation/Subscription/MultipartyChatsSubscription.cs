/*
 * Delivers multiparty chat update responses from the shared generator. During synchronization it
 * uses the overload without a chat ID, and when one chat is reported updated it uses the per-chat
 * overload. Unlike the chat-state subscription it calls the chat-update methods. Equality is by
 * type alone.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    internal sealed class MultipartyChatsSubscription : AbstractBaseSubscription
    {
        public MultipartyChatsSubscription(IPersistentResponseGenerator persistentResponseGenerator)
            : base(persistentResponseGenerator)
        {
        }

        public override IEnumerable<IPersistentResponse> FlushMultipartyChatUpdatedResponses(string multipartyChatId)
        {
            // Null or empty IDs fail this assertion before the generator is asked.
            AssertionHelper.NotNullOrEmpty(multipartyChatId, "multipartyChatId");

            return ResponseGenerator.FlushMultipartyChatUpdateResponses(multipartyChatId);
        }

        public override IEnumerable<IPersistentResponse> FlushSynchronizationResponses()
        {
            return ResponseGenerator.FlushMultipartyChatUpdateResponses();
        }

        public override bool Equals(ISubscription other)
        {
            return other is MultipartyChatsSubscription;
        }

        public override string ToString()
        {
            return "[Multiparty Chats Subscription]";
        }
    }
}
