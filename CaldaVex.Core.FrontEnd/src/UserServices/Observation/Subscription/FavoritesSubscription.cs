using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Groups;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{       
    /// <summary>
    /// Represents a subscription for Favorites.
    /// </summary>
    internal sealed class FavoritesSubscription : AbstractBaseSubscription
    {
        #region Fields

        private static readonly IEnumerable<GroupUpdateType> AllGroupUpdateTypes = EnumerableUtilities.CreateEnumerable(
            GroupUpdateType.JoinedStateUpdate,
            GroupUpdateType.NameUpdate
        );

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FavoritesSubscription"/> class.
        /// </summary>
        /// <param name="responseGenerator">
        /// The response generator to use to create new responses.
        /// </param>
        public FavoritesSubscription(IPersistentResponseGenerator responseGenerator) : base(responseGenerator)
        {
        }
        #endregion

        #region Overridden Methods

        /// <summary>
        /// Flushes all the group update responses.
        /// </summary>
        /// <param name="groupId">
        /// The group ID.
        /// </param>
        /// <returns>
        /// The group update responses.
        /// </returns>
        public override IEnumerable<IPersistentResponse> FlushGroupUpdatedResponses(string groupId)
        {
            return this.ResponseGenerator.FlushGroupUpdateResponses(groupId);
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
            return ResponseGenerator.FlushGroupsUpdateResponses(AllGroupUpdateTypes);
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
            return other is FavoritesSubscription;
        }

        /// <summary>
        /// Returns a human-readable description of the <see cref="FavoritesSubscription"/> instance.
        /// </summary>
        /// <returns>
        /// A human-readable description of the <see cref="FavoritesSubscription"/> instance.
        /// </returns>
        public override string ToString()
        {
            return "[Favorites Subscription]";
        }
        #endregion
    }
}
