using System.Threading.Tasks;

namespace CaldaVex.Core.Common.Data
{
    /// <summary>
    /// Writes data of one format to an environment.
    /// </summary>
    /// <typeparam name="TEnvironment">The type of the environment written to.</typeparam>
    /// <typeparam name="TData">The type of the data written.</typeparam>
    public interface IWriter<in TEnvironment, in TData>
    {
        /// <summary>
        /// Writes the data to the environment.
        /// </summary>
        /// <param name="environment">The environment.</param>
        /// <param name="data">The data.</param>
        /// <returns>A task that completes when the data is written.</returns>
        Task WriteAsync(TEnvironment environment, TData data);
    }
}
