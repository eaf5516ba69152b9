using System.Collections.Concurrent;
using System.Collections.Generic;

namespace CaldaVex.Core.Common.Concurrency
{
    /// <summary>
    /// Holds one table of allowed transitions, declared with <see cref="When"/> and
    /// <see cref="StateTransitionBuilder{TState}.CanTransition"/>, and creates state machines that share it.
    /// </summary>
    /// <typeparam name="TState">The type of the state.</typeparam>
    public sealed class StateMachineFactory<TState>
    {
        private readonly TState initialState;
        private readonly ConcurrentDictionary<TState, ConcurrentDictionary<TState, bool>> allowedTransitions = new ConcurrentDictionary<TState, ConcurrentDictionary<TState, bool>>();

        /// <summary>
        /// Constructs a new <see cref="StateMachineFactory{TState}"/> whose machines start in <paramref name="initialState"/>.
        /// </summary>
        /// <param name="initialState">The state every created machine starts in.</param>
        public StateMachineFactory(TState initialState)
        {
            this.initialState = initialState;
        }

        /// <summary>
        /// Starts the declaration of the transitions allowed out of <paramref name="state"/>.
        /// </summary>
        /// <param name="state">The state the transitions leave.</param>
        /// <returns>A builder whose <see cref="StateTransitionBuilder{TState}.CanTransition"/> adds a transition.</returns>
        public StateTransitionBuilder<TState> When(TState state)
        {
            return new StateTransitionBuilder<TState>(allowedTransitions.GetOrAdd(state, _ => new ConcurrentDictionary<TState, bool>()));
        }

        /// <summary>
        /// Creates a new state machine in the initial state, bound to the transitions declared on this factory.
        /// </summary>
        /// <returns>The new state machine.</returns>
        public StateMachine<TState> CreateStateMachine()
        {
            return new StateMachine<TState>(initialState, IsTransitionAllowed);
        }

        private bool IsTransitionAllowed(TState from, TState to)
        {
            ConcurrentDictionary<TState, bool> targets;
            return allowedTransitions.TryGetValue(from, out targets) && targets.ContainsKey(to);
        }
    }

    /// <summary>
    /// Declares the transitions allowed out of one state.
    /// </summary>
    /// <typeparam name="TState">The type of the state.</typeparam>
    public sealed class StateTransitionBuilder<TState>
    {
        private readonly ConcurrentDictionary<TState, bool> targets;

        internal StateTransitionBuilder(ConcurrentDictionary<TState, bool> targets)
        {
            this.targets = targets;
        }

        /// <summary>
        /// Allows the transition to <paramref name="state"/>.
        /// </summary>
        /// <param name="state">The state that may be entered.</param>
        /// <returns>This builder, so that further transitions can be declared.</returns>
        public StateTransitionBuilder<TState> CanTransition(TState state)
        {
            targets[state] = true;
            return this;
        }
    }
}
