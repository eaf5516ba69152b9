/*
 * Folds one event into a state and returns the resulting state.
 */
namespace CaldaVex.Core.Collaboration.EventSourcing
{
    public interface IReducer<in TEvent, TState> where TEvent : class where TState : class
    {
        TState Reduce(TEvent newEvent, TState state);
    }
}
