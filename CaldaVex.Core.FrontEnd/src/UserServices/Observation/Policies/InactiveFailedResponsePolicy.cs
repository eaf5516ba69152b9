/*
 * Adds push delivery to the failed-response reverts. For private chat state, multiparty chat and
 * unread count failures, it first runs the base revert, then flushes the push responses the push
 * generator holds for the affected ids and sends each bundle through the push manager with that
 * bundle's own options. Every other response type keeps the base behaviour unchanged.
 */
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;


using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Policies
{
    internal sealed class InactiveFailedResponsePolicy : BaseFailedResponsePolicy
    {
        private readonly IPushResponseGenerator pushResponseGenerator;
        private readonly IPushResponseManager pushResponseManager;

        public InactiveFailedResponsePolicy(ISessionModel sessionModel, ISessionDelta sessionDelta, IPushResponseManager responseManager, IPushResponseGenerator pushResponseGenerator)
            :base(sessionModel, sessionDelta)
        {
            // Both push collaborators are checked here; the base constructor has already checked
            // the session model and delta.
            AssertionHelper.NotNull(pushResponseGenerator, "pushResponseGenerator");
            AssertionHelper.NotNull(responseManager, "responseManager");
            this.pushResponseGenerator = pushResponseGenerator;
            pushResponseManager = responseManager;
        }

        public override void Handle(PrivateChatStateUpdateResponse privateChatStateUpdateResponse)
        {
            base.Handle(privateChatStateUpdateResponse);
            // This runs after base.Handle has reverted the chat's delta, and flushes only that
            // chat's pending private state pushes.
            var responses = pushResponseGenerator.FlushPrivateChatStateUpdateResponses(privateChatStateUpdateResponse.ChatId);
            SendPushResponses(responses);
        }

        public override void Handle(MultipartyChatsUpdateResponse multipartyChatsUpdateResponse)
        {
            base.Handle(multipartyChatsUpdateResponse);
            // There is one flush per multiparty chat id in the response. SelectMany is lazy, so
            // the flushes happen while SendPushResponses enumerates the sequence.
            var responses = multipartyChatsUpdateResponse.MultipartyChatUpdates.Keys
                .SelectMany(id => pushResponseGenerator.FlushMultipartyChatStateUpdateResponses(id));
            SendPushResponses(responses);
        }

        public override void Handle(UnreadCountsResponse unreadCountsResponse)
        {
            base.Handle(unreadCountsResponse);
            var responses = new List<PushResponseBundle>();
            // Only ids that have a conversation unread count delta are kept, so filter counts
            // produce no push. The query is lazy and is evaluated in the loop below, after
            // base.Handle has done its reverts.
            var chatIds = unreadCountsResponse.UnreadCounts.Where(unreadCount => SessionDelta.ConversationUnreadCounts.HasModel(unreadCount.ChatId)).Select(unreadCount => unreadCount.ChatId);
            foreach (var chatId in chatIds)
            {
                // The three checks are independent. An id known as both a group and a user calls
                // FlushUnreadCountResponses twice, and an id found in none of the three produces
                // nothing.
                if (SessionModel.Groups.HasModel(chatId))
                {
                    responses.AddRange(pushResponseGenerator.FlushUnreadCountResponses(chatId));
                }

                if (SessionModel.Users.UserExists(chatId))
                {
                    responses.AddRange(pushResponseGenerator.FlushUnreadCountResponses(chatId));
                }

                if (SessionModel.MultipartyChats.HasModel(chatId))
                {
                    responses.AddRange(pushResponseGenerator.FlushUnreadCountResponses(chatId));
                }
            }
            SendPushResponses(responses);
        }

        private void SendPushResponses(IEnumerable<PushResponseBundle> responses)
        {
            foreach (var response in responses)
            {
                // Each bundle is sent with the options it carries.
                pushResponseManager.SendPushResponse(response.Response, response.Options);
            }
        }
    }
}
