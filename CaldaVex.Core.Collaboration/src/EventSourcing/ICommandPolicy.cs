using System.Collections.Generic;
using JetBrains.Annotations;

namespace CaldaVex.Core.Collaboration.EventSourcing
{
    /// <summary>
    /// Defines an interface for a command policy.
    /// </summary>
    /// <typeparam name="TAggregateEventData">
    /// The type of the aggregate event data.
    /// </typeparam>
    /// <typeparam name="TState">
    /// The type of the state related to command policy.
    /// </typeparam>
    public interface ICommandPolicy<out TAggregateEventData, in TState>
        where TAggregateEventData : class
        where TState : class
    {
        /// <summary>
        ///     Execute provided command with provide command state.
        /// </summary>
        /// <param name="command">
        ///     Command to be executed.
        /// </param>
        /// <param name="state">
        ///     State used by command policy.
        /// </param>
        /// <returns>
        ///     Aggregate event data related to command being executed.
        /// </returns>
        [NotNull]
        IEnumerable<TAggregateEventData> Handle([NotNull] ICommand command, [NotNull] TState state);
    }
}
