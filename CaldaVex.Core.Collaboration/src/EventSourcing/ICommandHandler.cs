using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Optional;

namespace CaldaVex.Core.Collaboration.EventSourcing
{
    /// <summary>
    /// Defines an interface for a command handler.
    /// </summary>
    public interface ICommandHandler
    {
        /// <summary>
        ///     Asynchronously applies the user session command.
        /// </summary>
        /// <param name="command">
        ///     The command instance to be handled.
        /// </param>
        /// <param name="cancellationToken">
        ///     The cancellation token associated with the command.
        /// </param>
        /// <returns>
        ///     A task which can be used for tracking command handler execution.
        /// </returns>
        Task<long> HandleAsync([NotNull] ICommand command, CancellationToken cancellationToken);
    }
}
