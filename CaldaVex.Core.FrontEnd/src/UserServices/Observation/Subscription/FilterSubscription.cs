using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Filters;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    /// <summary>
    /// Represents a subscription to the messages of one filter. The senders of the flushed messages
    /// are requested from the user info manager, so the client can show who wrote them. The
    /// subscription is synchronized once the filter's messages are loaded, or when the filter does
    /// not exist.
    /// </summary>
    internal sealed class FilterSubscription : AbstractBaseSubscription
    {
        private readonly IUserInfoManager userInfoManager;
        private readonly ISessionModel sessionModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="FilterSubscription"/> class.
        /// </summary>
        /// <param name="filterId">The ID of the filter.</param>
        /// <param name="responseGenerator">The response generator.</param>
        /// <param name="userInfoManager">The user info manager.</param>
        /// <param name="sessionModel">The session model.</param>
        public FilterSubscription(string filterId, IPersistentResponseGenerator responseGenerator, IUserInfoManager userInfoManager, ISessionModel sessionModel)
            : base(responseGenerator)
        {
            AssertionHelper.NotNull(filterId, "filterId");
            AssertionHelper.NotNull(userInfoManager, "userInfoManager");
            AssertionHelper.NotNull(sessionModel, "sessionModel");

            this.FilterId = filterId;
            this.userInfoManager = userInfoManager;
            this.sessionModel = sessionModel;
        }

        /// <summary>
        /// Gets the ID of the filter.
        /// </summary>
        public string FilterId { get; }

        /// <inheritdoc />
        public override bool IsSynchronized
        {
            get
            {
                return !this.sessionModel.FilterMessages.HasModel(this.FilterId)
                    || this.sessionModel.FilterMessages.GetModel(this.FilterId).State == FilterMessagesModelState.Loaded;
            }
        }

        /// <inheritdoc />
        public override IEnumerable<IPersistentResponse> FlushFilterMessagesChangedResponses(string filterId)
        {
            AssertionHelper.NotNull(filterId, "filterId");

            if (!this.FilterId.Equals(filterId, StringComparison.OrdinalIgnoreCase))
            {
                return Enumerable.Empty<IPersistentResponse>();
            }

            return this.FlushFilterMessagesResponses();
        }

        /// <inheritdoc />
        public override IEnumerable<IPersistentResponse> FlushSynchronizationResponses()
        {
            return this.FlushFilterMessagesResponses();
        }

        /// <inheritdoc />
        public override bool Equals(ISubscription other)
        {
            var filterSubscription = other as FilterSubscription;
            return filterSubscription != null && filterSubscription.FilterId.Equals(this.FilterId, StringComparison.OrdinalIgnoreCase);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return "[Filter Subscription: Filter ID='" + this.FilterId + "']";
        }

        private IEnumerable<IPersistentResponse> FlushFilterMessagesResponses()
        {
            var responses = this.ResponseGenerator.FlushFilterMessagesResponses(this.FilterId).ToList();

            // The senders are requested once each, before the messages are returned.
            var senderIds = responses.OfType<MessagesResponse>().SelectMany(response => response.Messages.Select(message => message.FromUserId)).Distinct().ToList();
            this.userInfoManager.GetUserInfo(senderIds);

            return responses;
        }
    }
}
