using System;
using JetBrains.Annotations;

namespace CaldaVex.Core.Collaboration.EventSourcing
{
    /// <summary>
    /// Defines the interface for an aggregate.
    /// </summary>
    public interface IAggregate : ICommandHandler, IDisposable
    {
        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        [NotNull]
        string Id { get; }

        /// <summary>
        /// Gets the event identifier.
        ///     -1 indicates aggregate is uninitialized - no events have been received.
        /// </summary>
        /// <value>
        /// The event identifier.
        /// </value>
        long EventId { get; }
    }
}
