using JetBrains.Annotations;

namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    ///     Defines an interface for the result of joining a multiparty chat.
    /// </summary>
    public interface IMultipartyChatJoinResult
    {
        /// <summary>
        ///     Gets the identifier of the joined chat.
        /// </summary>
        [NotNull]
        string ChatId { get; }
    }
}
