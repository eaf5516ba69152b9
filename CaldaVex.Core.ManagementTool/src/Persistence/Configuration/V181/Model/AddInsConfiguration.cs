/*
 * Holds the add-in settings as a nullable on/off flag and a string-to-string rewrite rule map,
 * both stored exactly as passed to the constructor.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V181.Model
{
    /// <summary>
    /// Represents the add-ins configuration values.
    /// </summary>
    internal sealed class AddInsConfiguration
    {
        public AddInsConfiguration(bool? areAddinsEnabled, IDictionary<string, string> addinRewriteRules)
        {
            this.AreAddinsEnabled = areAddinsEnabled;
            this.AddinRewriteRules = addinRewriteRules;
        }

        /// <summary>
        /// Nullable, so a caller can pass null and this class keeps it as null rather than choosing
        /// a default.
        /// </summary>
        public bool? AreAddinsEnabled { get; private set; }

        public IDictionary<string, string> AddinRewriteRules { get; private set; }
    }
}
