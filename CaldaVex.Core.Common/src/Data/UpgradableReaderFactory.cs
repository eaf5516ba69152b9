namespace CaldaVex.Core.Common.Data
{
    /// <summary>
    /// Creates upgradable readers.
    /// </summary>
    public static class UpgradableReaderFactory
    {
        /// <summary>
        /// Creates a reader that reads the current format, or reads the previous format and upgrades it.
        /// </summary>
        /// <typeparam name="TEnvironment">The type of the environment read from.</typeparam>
        /// <typeparam name="TPrevious">The type of the data in the previous format.</typeparam>
        /// <typeparam name="TCurrent">The type of the data in the current format.</typeparam>
        /// <param name="description">Describes the upgrade.</param>
        /// <param name="previousReader">Reads the data in the previous format.</param>
        /// <param name="currentReader">Reads the data in the current format.</param>
        /// <param name="upgrader">Upgrades the data from the previous format to the current one.</param>
        /// <returns>The upgradable reader.</returns>
        public static UpgradableReader<TEnvironment, TPrevious, TCurrent> GetUpgradableReader<TEnvironment, TPrevious, TCurrent>(
            string description,
            IReader<TEnvironment, TPrevious> previousReader,
            IReader<TEnvironment, TCurrent> currentReader,
            IUpgrader<TPrevious, TCurrent> upgrader)
        {
            return new UpgradableReader<TEnvironment, TPrevious, TCurrent>(description, previousReader, currentReader, upgrader);
        }
    }
}
