using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    /// <summary>
    /// Represents a subscription for a user.
    /// </summary>
    internal abstract class AbstractUserSubscription : AbstractBaseSubscription
    {
        #region Fields

        private readonly IUserInfoManager userInfoManager;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the ID of the user represented by this user subscription.
        /// </summary>
        protected abstract string UserId { get; }
        #endregion

        #region Public Overridden Methods

        /// <summary>
        /// Flushes all the responses for user updates.
        /// </summary>
        /// <param name="userId">
        /// The ID of the user that was updated.
        /// </param>
        /// <returns>
        /// The user updated responses.
        /// </returns>
        public override IEnumerable<IPersistentResponse> FlushUserUpdatedResponses(string userId)
        {
            if (!this.UserId.Equals(userId, StringComparison.OrdinalIgnoreCase))
            {
                return Enumerable.Empty<IPersistentResponse>();
            }
            this.userInfoManager.Subscribe(EnumerableUtilities.ToEnumerable(this.UserId));

            if (!this.UserId.Equals(userId, StringComparison.OrdinalIgnoreCase))
            {
                return Enumerable.Empty<IPersistentResponse>();
            }

            return this.ResponseGenerator.FlushStandardUserUpdateResponses(userId);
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
            this.userInfoManager.Subscribe(EnumerableUtilities.ToEnumerable(this.UserId));
            return this.ResponseGenerator.FlushStandardUserUpdateResponses(this.UserId);
        }

        #endregion

        #region Public Methods 

        /// <summary>
        /// Determines whether the specified System.Object is equal to the current System.Object.
        /// </summary>
        /// <param name="other">
        /// The object to compare with the current object.
        /// </param>
        public override bool Equals(ISubscription other)
        {
            AbstractUserSubscription subscription = other as AbstractUserSubscription;
            return subscription != null && this.UserId.Equals(subscription.UserId, StringComparison.OrdinalIgnoreCase);
        }
        #endregion

        #region Constructor

        protected AbstractUserSubscription(IUserInfoManager userInfoManager, IPersistentResponseGenerator responseGenerator)
            : base(responseGenerator)
        {
            this.userInfoManager = userInfoManager;
        }

        #endregion
    }
}
