using System;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta
{
    /// <summary>
    /// Helpers for deltas that record, per property, the mechanisms it has already been flushed
    /// with. A persistent flush reaches the client itself, so it also counts as pushed; a push
    /// flush counts only as pushed. A property is flushed again only through a mechanism it has not
    /// been flushed with since its last change.
    /// </summary>
    internal static class DeltaUtilities
    {
        /// <summary>
        /// Builds the update of a property unless it has already been flushed with the given
        /// mechanism, and records the flush through <paramref name="setFlushState"/>.
        /// </summary>
        /// <typeparam name="TUpdate">The type of the update.</typeparam>
        /// <param name="flushMechanism">The mechanism of this flush.</param>
        /// <param name="createUpdate">Builds the update; runs only when the flush happens.</param>
        /// <param name="currentFlushState">The mechanisms the property has been flushed with.</param>
        /// <param name="setFlushState">Receives the flush state after the flush.</param>
        /// <param name="propertyDescription">Describes the property, for logging.</param>
        /// <returns>The update, or <see langword="null" /> when the property was already flushed with the mechanism.</returns>
        public static TUpdate FlushDeltaProperty<TUpdate>(
            FlushMechanism flushMechanism,
            Func<TUpdate> createUpdate,
            FlushMechanism currentFlushState,
            Action<FlushMechanism> setFlushState,
            string propertyDescription)
            where TUpdate : class
        {
            AssertionHelper.NotNull(createUpdate, nameof(createUpdate));
            AssertionHelper.NotNull(setFlushState, nameof(setFlushState));

            if ((currentFlushState & flushMechanism) == flushMechanism)
            {
                Logger.Verbose("Skipping flushing of {0} with mechanism '{1}' as it has already been flushed with mechanisms '{2}'.", propertyDescription, flushMechanism, currentFlushState);
                return null;
            }

            var update = createUpdate();
            var newFlushState = flushMechanism.HasFlag(FlushMechanism.Persistent)
                ? currentFlushState.SetAsFlushedViaPersistent()
                : currentFlushState.SetAsFlushedViaPush();
            setFlushState(newFlushState);

            return update;
        }

        /// <summary>
        /// Gets the flush state after a persistent flush, which also counts as pushed.
        /// </summary>
        public static FlushMechanism SetAsFlushedViaPersistent(this FlushMechanism flushState)
        {
            return flushState | FlushMechanism.Persistent | FlushMechanism.Push;
        }

        /// <summary>
        /// Gets the flush state after a push flush.
        /// </summary>
        public static FlushMechanism SetAsFlushedViaPush(this FlushMechanism flushState)
        {
            return flushState | FlushMechanism.Push;
        }

        /// <summary>
        /// Gets the flush state after a failed persistent flush: the property is flushed through
        /// the persistent connection again, while a push already counted stays counted.
        /// </summary>
        public static FlushMechanism RevertPersistentFlush(this FlushMechanism flushState)
        {
            return flushState & ~FlushMechanism.Persistent;
        }
    }
}
