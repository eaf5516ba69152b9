using System.Threading.Tasks;

namespace CaldaVex.Core.Common.Data
{
    /// <summary>
    /// Reads data of one format from an environment.
    /// </summary>
    /// <typeparam name="TEnvironment">The type of the environment read from.</typeparam>
    /// <typeparam name="TData">The type of the data read.</typeparam>
    public interface IReader<in TEnvironment, TData>
    {
        /// <summary>
        /// Determines whether the environment holds data that this reader can read.
        /// </summary>
        /// <param name="environment">The environment.</param>
        /// <returns>The status: the operations a read would execute, or why it cannot read.</returns>
        Task<ReadableStatus> IsReadableAsync(TEnvironment environment);

        /// <summary>
        /// Reads the data from the environment.
        /// </summary>
        /// <param name="environment">The environment.</param>
        /// <returns>The data read, with the operations executed.</returns>
        Task<ReadResult<TData>> ReadAsync(TEnvironment environment);
    }
}
