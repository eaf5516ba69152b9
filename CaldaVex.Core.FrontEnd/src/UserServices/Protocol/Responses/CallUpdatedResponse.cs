using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Calls;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses
{
    /// <summary>
    /// An <see cref="IPersistentResponse"/> that indicates the call state has changed.
    /// </summary>
    public sealed class CallUpdatedResponse : IPersistentResponse
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CallUpdatedResponse"/> class.
        /// </summary>
        /// <param name="callUpdates">The actual updates for the calls, mapped by chat ID.</param>
        public CallUpdatedResponse(IDictionary<string, IEnumerable<AbstractCallUpdate>> callUpdates)
        {
            AssertionHelper.NotNull(callUpdates, nameof(callUpdates));
            // The dictionary is held by reference, so later changes by the caller show up in this
            // response.
            this.CallUpdates = callUpdates;
        }

        /// <summary>
        /// Gets the actual updates for the calls, mapped by chat ID.
        /// </summary>
        public IDictionary<string, IEnumerable<AbstractCallUpdate>> CallUpdates { get; }
    }
}
