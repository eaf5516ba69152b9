using System.Collections.Generic;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Groups;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    /// <summary>
    /// Represents a subscription for add-ins.
    /// </summary>
    internal sealed class AddInsSubscription : AbstractBaseSubscription
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AddInsSubscription"/> class.
        /// </summary>
        /// <param name="responseGenerator">
        /// The response generator.
        /// </param>
        public AddInsSubscription(IPersistentResponseGenerator responseGenerator) 
            : base(responseGenerator)
        {
        }
        #endregion

        #region Public Overridden Methods

        /// <summary>
        /// Determines whether the specified System.Object is equal to the current System.Object.
        /// </summary>
        /// <param name="other">
        /// The object to compare with the current object.
        /// </param>
        public override bool Equals(ISubscription other)
        {
            return other is AddInsSubscription;
        }

        /// <summary>
        /// Flushes all the add-in changed responses.
        /// </summary>
        /// <returns>
        /// The list of add-in updated responses.
        /// </returns>
        public override IEnumerable<IPersistentResponse> FlushAddInChangedResponses()
        {
            return ResponseGenerator.FlushGroupsUpdateResponses(EnumerableUtilities.ToEnumerable(GroupUpdateType.AddInUpdate));
        }
        #endregion
    }
}
