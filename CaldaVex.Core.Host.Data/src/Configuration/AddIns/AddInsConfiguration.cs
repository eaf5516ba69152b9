namespace CaldaVex.Core.Host.Data.Configuration.AddIns
{
    using System.Collections.Generic;

    using CaldaVex.Core.Common;

    /// <summary>
    /// Represents the configuration of the add-in service.
    /// </summary>
    public class AddInsConfiguration : IReadOnlyAddInsConfiguration
    {
        /// <summary>
        /// Gets or sets a value indicating whether any add-ins should be enabled.
        /// </summary>
        public bool AreAddInsEnabled { get; set; }

        /// <summary>
        /// Gets or sets the add-in rewrite rules.
        /// </summary>
        public IDictionary<string, string> AddInRewriteRules { get; set; }
    }
}
