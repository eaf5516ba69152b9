namespace CaldaVex.Core.Host.Data.Configuration.FoundationApi
{
    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    /// Represents a policy that can enable some dependency between configuration values.
    /// </summary>
    public sealed class FoundationApiConfigurationPolicy : IFoundationApiConfigurationPolicy
    {
        /// <summary>
        /// Determines whether the given <paramref name="configuration"/> requires certificate configuration.
        /// </summary>
        /// <param name="configuration"> The configuration to check. </param>
        /// <returns> Returns whether the given <paramref name="configuration"/> requires certificate configuration. </returns>
        public bool IsCertificateRequired(IReadOnlyFoundationApiModuleConfiguration configuration)
        {
            AssertionHelper.NotNull(configuration, "configuration");

            // A certificate is required exactly when security is not disabled.
            return !configuration.SecurityDisabled;
        }
    }
}
