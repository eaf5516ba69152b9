using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Delta;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Users;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    internal abstract class AbstractHistorySearchSubscription : AbstractBaseSubscription
    {
        private readonly IUserInfoManager userInfoManager;
        /// <summary>
        /// The set only grows, so a user found in any earlier search keeps receiving updates.
        /// </summary>
        private readonly HashSet<string> userIdsFromSearchResults;
        /// <summary>
        /// A single-element sequence holding the default UserUpdateType, used for the first push of
        /// newly found users.
        /// </summary>
        private static readonly IEnumerable<UserUpdateType> UserUpdateTypes = EnumerableUtilities.CreateEnumerable(default(UserUpdateType));
        private string lastSearchId;

        protected AbstractHistorySearchSubscription(IUserInfoManager userInfoManager, IPersistentResponseGenerator responseGenerator) : base(responseGenerator)
        {
            this.userInfoManager = userInfoManager;
            this.userIdsFromSearchResults = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        }

        public override IEnumerable<IPersistentResponse> FlushHistorySearchResponseMetadata(HistorySearchResponse historySearchResponse)
        {
            // Users already announced by earlier searches are dropped, so each user's details are
            // pushed only once. For example, senders a, A and b with a already known leave only b.
            var userIds = historySearchResponse.Messages
                .Select(m => m.FromUserId)
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .Except(userIdsFromSearchResults)
                .ToList();
            userInfoManager.GetUserInfo(userIds);
            // The set is updated after the fetch, so the same IDs are not requested again on the
            // next search.
            userIdsFromSearchResults.UnionWith(userIds);
            // Only the latest search is remembered; responses for earlier search IDs are not
            // resent.
            lastSearchId = historySearchResponse.SearchId;
            return ResponseGenerator.FlushUsersUpdateResponses(userIds, UserUpdateTypes);
        }

        public override IEnumerable<IPersistentResponse> FlushUserUpdatedResponses(string userId)
        {
            if (!userIdsFromSearchResults.Contains(userId))
            {
                return System.Linq.Enumerable.Empty<IPersistentResponse>();
            }

            return ResponseGenerator.FlushStandardUserUpdateResponses(userId);
        }

        public override IEnumerable<IPersistentResponse> FlushGroupUpdatedResponses(string groupId)
        {
            if (!SubscribedGroupIds.Contains(groupId, System.StringComparer.OrdinalIgnoreCase))
            {
                return System.Linq.Enumerable.Empty<IPersistentResponse>();
            }

            return ResponseGenerator.FlushGroupUpdateResponses(groupId);
        }

        public override bool ShouldResendHistoryResponse(string searchId)
        {
            // Throws when searchId is null. Before any search lastSearchId is null, so this
            // returns false.
            return searchId.Equals(lastSearchId, StringComparison.Ordinal);
        }

        protected abstract IEnumerable<string> SubscribedGroupIds { get; }

        public abstract override bool Equals(ISubscription other);

        public abstract override string ToString();
    }
}
