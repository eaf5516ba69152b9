/*
 * Delivers conversation message summaries together with updates for the users who sent each
 * summary's last message. Each summary flush, whether full or for one chat, is followed by user
 * updates for the distinct last senders found in those summaries, after those ids are passed to
 * the user info manager. User updates arriving later are forwarded only when that user is the last
 * sender of some summary held in the session model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    internal sealed class ConversationMessagesSummarySubscription : AbstractBaseSubscription
    {
        private readonly ISessionModel sessionModel;
        private readonly IUserInfoManager userInfoManager;

        public ConversationMessagesSummarySubscription(ISessionModel sessionModel, IUserInfoManager userInfoManager, IPersistentResponseGenerator responseGenerator)
            : base(responseGenerator)
        {
            AssertionHelper.NotNull(sessionModel, "sessionModel");
            AssertionHelper.NotNull(userInfoManager, "userInfoManager");

            this.sessionModel = sessionModel;
            this.userInfoManager = userInfoManager;
        }

        public override bool Equals(ISubscription other)
        {
            // Any two instances are equal, whatever session model or manager they hold.
            return other is ConversationMessagesSummarySubscription;
        }

        public override IEnumerable<IPersistentResponse> FlushSynchronizationResponses()
        {
            // Materialized because the list is read twice: once to extract the senders and once in
            // the final concatenation.
            List<IPersistentResponse> conversationMessageSummaryResponses = ResponseGenerator.FlushGlobalConversationSummaryResponses().ToList();
            List<IPersistentResponse> userUpdatedResponses = GetAndSubscribeUsersInConversationMessageSummaryResponses(conversationMessageSummaryResponses).SelectMany(ResponseGenerator.FlushStandardUserUpdateResponses).ToList();

            // Summaries come first, then user updates. Example: summaries whose last senders are
            // A, B, A yield user updates for A and then B.
            return conversationMessageSummaryResponses.Concat(userUpdatedResponses).ToList();
        }

        public override IEnumerable<IPersistentResponse> FlushUserUpdatedResponses(string userId)
        {
            // A user who is not the last sender of any current summary produces no response.
            return IsUserInCurrentConversationSummaries(userId) ? ResponseGenerator.FlushStandardUserUpdateResponses(userId) : Enumerable.Empty<IPersistentResponse>();
        }

        public override IEnumerable<IPersistentResponse> FlushConversationMessageSummaryUpdateResponses(string chatId)
        {
            List<IPersistentResponse> conversationMessageSummaryResponses = ResponseGenerator.FlushConversationSummaryResponses(chatId).ToList();
            List<IPersistentResponse> userUpdatedResponses = GetAndSubscribeUsersInConversationMessageSummaryResponses(conversationMessageSummaryResponses).SelectMany(ResponseGenerator.FlushStandardUserUpdateResponses).ToList();

            return conversationMessageSummaryResponses.Concat(userUpdatedResponses).ToList();
        }

        private IEnumerable<string> GetAndSubscribeUsersInConversationMessageSummaryResponses(IEnumerable<IPersistentResponse> responses)
        {
            AssertionHelper.NotNull(responses, "responses");

            // Only ConversationMessageSummaryUpdateResponse entries are read. Distinct keeps the
            // first-seen order and drops repeats.
            List<string> conversationMessageSenderIds = responses.OfType<ConversationMessageSummaryUpdateResponse>().Select(mr => mr.Update.LastMessageSenderId).Distinct().ToList();
            // The returned info is not used here. The call is made with the full id list before
            // the ids are handed back.
            userInfoManager.GetUserInfo(conversationMessageSenderIds);

            return conversationMessageSenderIds;
        }

        private bool IsUserInCurrentConversationSummaries(string userId)
        {
            AssertionHelper.NotNull(userId, "userId");

            IConversationMessageSummaryModelCollection conversationMessageSummaries = sessionModel.ConversationMessageSummaries;
            // Scans every summary in the model and compares sender ids ordinally, so ids that
            // differ only in case count as different users.
            return conversationMessageSummaries.ModelIds.Any(id => string.Equals(conversationMessageSummaries.GetModel(id).LastMessageSenderId, userId, StringComparison.Ordinal));
        }
    }
}
