using System;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Common.Concurrency
{
    /// <summary>
    /// A thread-safe state machine created by a <see cref="StateMachineFactory{TState}"/>. A transition
    /// that was not declared on the factory is refused and changes nothing; a declared one changes the
    /// state and then raises <see cref="StateChanged"/>.
    /// </summary>
    /// <typeparam name="TState">The type of the state.</typeparam>
    public sealed class StateMachine<TState>
    {
        private readonly object stateLock = new object();
        private readonly Func<TState, TState, bool> isTransitionAllowed;
        /// <summary>
        /// Held in a box so that <see cref="State"/> reads it without waiting for a transition in progress.
        /// </summary>
        private volatile StateBox current;

        internal StateMachine(TState initialState, Func<TState, TState, bool> isTransitionAllowed)
        {
            current = new StateBox(initialState);
            this.isTransitionAllowed = isTransitionAllowed;
        }

        /// <summary>
        /// Raised after each successful transition, while the new state is still current.
        /// </summary>
        public event EventHandler<StateChangedEventArgs<TState>> StateChanged;

        /// <summary>
        /// Gets the current state.
        /// </summary>
        public TState State => current.Value;

        /// <summary>
        /// Moves to <paramref name="newState"/> if the transition from the current state is declared.
        /// </summary>
        /// <param name="newState">The state to enter.</param>
        /// <returns>True if the state changed, false if the transition is not declared.</returns>
        public bool Transition(TState newState)
        {
            return Transition(newState, null, null);
        }

        /// <summary>
        /// Moves to <paramref name="newState"/> if the transition is declared, running <paramref name="transitionAction"/>
        /// as part of it, before <see cref="StateChanged"/> is raised.
        /// </summary>
        /// <param name="newState">The state to enter.</param>
        /// <param name="transitionAction">The action run with the transition; may be null.</param>
        /// <returns>True if the state changed, false if the transition is not declared.</returns>
        public bool Transition(TState newState, Action transitionAction)
        {
            return Transition(newState, transitionAction, null);
        }

        /// <summary>
        /// Moves to <paramref name="newState"/> if the transition is declared, handing <paramref name="metadata"/> to
        /// <see cref="StateChanged"/>.
        /// </summary>
        /// <param name="newState">The state to enter.</param>
        /// <param name="metadata">What the change carries; may be null.</param>
        /// <returns>True if the state changed, false if the transition is not declared.</returns>
        public bool Transition(TState newState, object metadata)
        {
            return Transition(newState, null, metadata);
        }

        /// <summary>
        /// Moves to <paramref name="newState"/> if the transition is declared, running <paramref name="transitionAction"/>
        /// as part of it and handing <paramref name="metadata"/> to <see cref="StateChanged"/>.
        /// </summary>
        /// <param name="newState">The state to enter.</param>
        /// <param name="transitionAction">The action run with the transition; may be null.</param>
        /// <param name="metadata">What the change carries; may be null.</param>
        /// <returns>True if the state changed, false if the transition is not declared.</returns>
        public bool Transition(TState newState, Action transitionAction, object metadata)
        {
            lock (stateLock)
            {
                TState previousState = current.Value;
                if (!isTransitionAllowed(previousState, newState))
                {
                    Logger.Verbose("Refusing transition of state machine from state '{0}' to state '{1}' as the transition is not allowed.", previousState, newState);
                    return false;
                }

                current = new StateBox(newState);
                transitionAction?.Invoke();

                // Raised under the lock so that listeners see changes in the order they were made.
                EventUtilities.SafeRaise(this, ref StateChanged, new StateChangedEventArgs<TState>(previousState, newState, metadata));
                return true;
            }
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return $"[State Machine: State='{State}']";
        }

        private sealed class StateBox
        {
            internal StateBox(TState value)
            {
                Value = value;
            }

            internal TState Value { get; }
        }
    }
}
