namespace CaldaVex.Core.Host.Data.Configuration.AddIns
{
    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    /// Represents a policy that can enable some dependency between add-ins configuration values.
    /// </summary>
    public sealed class AddInsConfigurationPolicy : IAddInsConfigurationPolicy
    {
        /// <summary>
        /// Determines whether the given <paramref name="configuration"/> requires add-in rewrite rules are available.
        /// </summary>
        /// <param name="configuration"> The configuration to check. </param>
        /// <returns> Returns whether the given <paramref name="configuration"/> requires add-in rewrite rules are available. </returns>
        public bool AreAddInRewriteRulesAvailable(IReadOnlyAddInsConfiguration configuration)
        {
            AssertionHelper.NotNull(configuration, "configuration");

            // Rewrite rules are available exactly when add-ins are enabled. This matches the early
            // return in the rewrite rule validator.
            return configuration.AreAddInsEnabled;
        }
    }
}
