using System.Collections.Generic;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Collaboration.Model.Users;

namespace CaldaVex.Core.FrontEnd.UserServices.Model
{
    /// <summary>
    /// Represents the result of an acquiring configuration and metadata when logging on.
    /// </summary>
    internal sealed class SessionLogOnMetadataBundle
    {
        /// <summary>
        /// Creates an instance of a SessionLogOnMetadataBundle.
        /// </summary>
        /// <param name="eventContext">
        /// The event context.
        /// </param>
        /// <param name="userMetadata">
        /// The user metadata.
        /// </param>
        public SessionLogOnMetadataBundle(IAsynchronousableEventContext eventContext, IEnumerable<IUserMetadata> userMetadata)
        {
            // Both values are required; an empty user metadata sequence is accepted, null is not.
            AssertionHelper.NotNull(eventContext, "eventContext");
            AssertionHelper.NotNull(userMetadata, "userMetadata");

            EventContext = eventContext;
            UserMetadata = userMetadata;
        }

        /// <summary>
        /// Gets the event context for the async operation.
        /// </summary>
        public IAsynchronousableEventContext EventContext { get; }

        /// <summary>
        /// Gets the user metadata acquired when logging on.
        /// </summary>
        public IEnumerable<IUserMetadata> UserMetadata { get; }
    }
}
