using JetBrains.Annotations;

namespace CaldaVex.Core.Collaboration.EventSourcing
{
    /// <summary>
    /// Defines the interface for a command.
    /// </summary>
    public interface ICommand
    {
        /// <summary>
        /// Gets the request identifier.
        /// </summary>
        /// <value>
        /// The request identifier.
        /// </value>
        [NotNull]
        string RequestId { get; }
    }
}
