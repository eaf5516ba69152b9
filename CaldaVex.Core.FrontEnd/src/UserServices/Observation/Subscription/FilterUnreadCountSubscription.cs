using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Filters;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    /// <summary>
    /// Represents a subscription for Filter's Unread Count.
    /// </summary>
    internal sealed class FilterUnreadCountSubscription : AbstractBaseSubscription
    {
        private readonly ISessionModel sessionModel;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FilterUnreadCountSubscription"/> class.
        /// </summary>
        /// <param name="filterId">
        /// The filter ID.
        /// </param>
        /// <param name="responseGenerator">
        /// The response generator to use to create new responses.
        /// </param>
        /// <param name="sessionModel">
        /// The session model.
        /// </param>
        public FilterUnreadCountSubscription(string filterId, IPersistentResponseGenerator responseGenerator, ISessionModel sessionModel) : base(responseGenerator)
        {
            AssertionHelper.NotNull(filterId, "filterId");
            AssertionHelper.NotNull(sessionModel, "sessionModel");
            this.FilterId = filterId;
            this.sessionModel = sessionModel;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the filter ID.
        /// </summary>
        public string FilterId { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the subscription is synchronized.
        /// </summary>
        /// <value>
        /// True if the subscription is synchronized; false otherwise.
        /// </value>
        public override bool IsSynchronized
        {
            get
            {
                return !sessionModel.FilterMessages.HasModel(FilterId) || sessionModel.FilterMessages.GetModel(FilterId).State == FilterMessagesModelState.Loaded;
            }
        }
        #endregion

        #region Public Overridden Methods

        /// <summary>
        /// Flushes all the unread count update responses.
        /// </summary>
        /// <returns>
        /// The unread count update responses.
        /// </returns>
        public override IEnumerable<IPersistentResponse> FlushUnreadCountChangedResponses()
        {
            return this.ResponseGenerator.FlushFilterUnreadInformationResponses(this.FilterId);
        }

        /// <summary>
        /// Flushes an implementation specific set of synchronization responses.
        /// </summary>
        /// <remarks>
        /// Implementations of <b>GenerateSynchronizationResponsesImplementationSpecific</b> are expected to
        /// promptly post responses via the <see cref="IPersistentResponseQueue"/> for an implementation specific set of resources.
        /// </remarks>
        public override IEnumerable<IPersistentResponse> FlushSynchronizationResponses()
        {
            return this.ResponseGenerator.FlushFilterUnreadInformationResponses(this.FilterId);
        }

        /// <summary>
        /// Determines whether the specified System.Object is equal to the current System.Object.
        /// </summary>
        /// <param name="other">
        /// The object to compare with the current object.
        /// </param>
        public override bool Equals(ISubscription other)
        {
            FilterUnreadCountSubscription filterUnreadCountSubscription = other as FilterUnreadCountSubscription;
            return filterUnreadCountSubscription != null && filterUnreadCountSubscription.FilterId.Equals(FilterId, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns a human-readable description of the <see cref="FilterUnreadCountSubscription"/> instance.
        /// </summary>
        /// <returns>
        /// A human-readable description of the <see cref="FilterUnreadCountSubscription"/> instance.
        /// </returns>
        public override string ToString()
        {
            return "[Filter Unread Count Subscription: Filter ID='" + this.FilterId + "']";
        }
        #endregion
    }
}
