using System.Threading.Tasks;

namespace CaldaVex.Core.Common.Data
{
    /// <summary>
    /// Upgrades data of an older format into a newer one.
    /// </summary>
    /// <typeparam name="TPrevious">The type of the older data.</typeparam>
    /// <typeparam name="TCurrent">The type of the newer data.</typeparam>
    public interface IUpgrader<in TPrevious, TCurrent>
    {
        /// <summary>
        /// Upgrades data.
        /// </summary>
        /// <param name="previous">The older data.</param>
        /// <returns>The newer data.</returns>
        Task<TCurrent> UpgradeAsync(TPrevious previous);
    }
}
