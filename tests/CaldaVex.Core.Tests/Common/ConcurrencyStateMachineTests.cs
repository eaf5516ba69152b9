using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Concurrency;
using Xunit;

namespace CaldaVex.Core.Tests.Common
{
    public sealed class ConcurrencyStateMachineTests
    {
        private enum State
        {
            Idle,
            LoggedOn,
            Disposed
        }

        private static StateMachine<State> CreateStateMachine()
        {
            var factory = new StateMachineFactory<State>(State.Idle);
            factory.When(State.Idle).CanTransition(State.LoggedOn).CanTransition(State.Disposed);
            factory.When(State.LoggedOn).CanTransition(State.Disposed);
            return factory.CreateStateMachine();
        }

        [Fact]
        public void UndeclaredTransitionIsRefusedAndChangesNothing()
        {
            StateMachine<State> stateMachine = CreateStateMachine();
            stateMachine.Transition(State.Disposed);
            bool actionRan = false;
            int events = 0;
            stateMachine.StateChanged += (sender, args) => events++;

            Assert.False(stateMachine.Transition(State.LoggedOn, () => actionRan = true));
            Assert.False(stateMachine.Transition(State.Disposed));
            Assert.Equal(State.Disposed, stateMachine.State);
            Assert.False(actionRan);
            Assert.Equal(0, events);
        }

        [Fact]
        public void DeclaredTransitionRunsActionThenRaisesEventWithMetadata()
        {
            StateMachine<State> stateMachine = CreateStateMachine();
            var seen = new List<string>();
            StateChangedEventArgs<State> raised = null;
            stateMachine.StateChanged += (sender, args) =>
            {
                seen.Add("event in " + stateMachine.State);
                raised = args;
            };

            Assert.True(stateMachine.Transition(State.LoggedOn, () => seen.Add("action"), "reason"));

            Assert.Equal(new[] { "action", "event in LoggedOn" }, seen);
            Assert.Equal(State.Idle, raised.PreviousState);
            Assert.Equal(State.LoggedOn, raised.NewState);
            Assert.Equal("reason", raised.Metadata);
        }

        [Fact]
        public void OnlyOneOfManyConcurrentTransitionsOutOfAStateSucceeds()
        {
            StateMachine<State> stateMachine = CreateStateMachine();
            int events = 0;
            stateMachine.StateChanged += (sender, args) => System.Threading.Interlocked.Increment(ref events);

            bool[] results = Enumerable.Range(0, 64)
                .Select(i => Task.Run(() => stateMachine.Transition(State.LoggedOn)))
                .ToArray()
                .Select(task => task.Result)
                .ToArray();

            // LoggedOn to LoggedOn is not declared, so only the first call out of Idle moves.
            Assert.Single(results, result => result);
            Assert.Equal(1, events);
        }
    }
}
