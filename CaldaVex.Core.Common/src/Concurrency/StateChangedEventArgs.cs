using System;

namespace CaldaVex.Core.Common.Concurrency
{
    /// <summary>
    /// Describes a change of state: the state left, the state entered and what the change carried.
    /// </summary>
    /// <typeparam name="TState">The type of the state.</typeparam>
    public class StateChangedEventArgs<TState> : EventArgs
    {
        /// <summary>
        /// Constructs a new <see cref="StateChangedEventArgs{TState}"/>.
        /// </summary>
        /// <param name="previousState">The state left.</param>
        /// <param name="newState">The state entered.</param>
        /// <param name="metadata">What the change carried; may be null.</param>
        public StateChangedEventArgs(TState previousState, TState newState, object metadata)
        {
            PreviousState = previousState;
            NewState = newState;
            Metadata = metadata;
        }

        /// <summary>
        /// Gets the state left.
        /// </summary>
        public TState PreviousState { get; }

        /// <summary>
        /// Gets the state entered.
        /// </summary>
        public TState NewState { get; }

        /// <summary>
        /// Gets what the change carried, or null.
        /// </summary>
        public object Metadata { get; }

        /// <inheritdoc />
        public override string ToString()
        {
            return $"[State Changed: Previous State='{PreviousState}', New State='{NewState}', Metadata='{Metadata}']";
        }
    }
}
