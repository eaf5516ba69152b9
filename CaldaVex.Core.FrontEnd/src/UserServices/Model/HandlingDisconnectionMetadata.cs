using System;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Model
{
    /// <summary>
    /// Represents a bundle of metadata to aid in the handling of a disconnection.
    /// </summary>
    internal sealed class HandlingDisconnectionMetadata
    {
        /// <summary>
        /// Creates an instance of a HandlingDisconnectionMetadata.
        /// </summary>
        /// <param name="eventContext">
        /// The all encompassing event context.
        /// </param>
        /// <param name="disconnectionException">
        /// The disconnection exception, null if no exception present.
        /// </param>
        public HandlingDisconnectionMetadata(IAsynchronousableEventContext eventContext, Exception disconnectionException)
        {
            // Only the event context is required; the exception may be null when the disconnection
            // carried none.
            AssertionHelper.NotNull(eventContext, "eventContext");

            EventContext = eventContext;
            // Stored as given, so consumers must check for null.
            DisconnectionException = disconnectionException;
        }

        /// <summary>
        /// Gets the all encompassing event context.
        /// </summary>
        public IAsynchronousableEventContext EventContext { get; }

        /// <summary>
        /// Gets the disconnection exception.
        /// </summary>
        public Exception DisconnectionException { get; }
    }
}
