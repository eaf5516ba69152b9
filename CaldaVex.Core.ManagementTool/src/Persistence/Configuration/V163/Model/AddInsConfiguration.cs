/*
 * Holds the add-in settings from a staging configuration: a nullable enabled flag and a map of
 * rewrite rules.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V163.Model
{
    internal sealed class AddInsConfiguration
    {
        public AddInsConfiguration(bool? areAddinsEnabled, IDictionary<string, string> addinRewriteRules)
        {
            this.AreAddinsEnabled = areAddinsEnabled;
            this.AddinRewriteRules = addinRewriteRules;
        }

        public bool? AreAddinsEnabled { get; private set; }

        /// <summary>
        /// Stores the caller's dictionary reference itself, not a copy.
        /// </summary>
        public IDictionary<string, string> AddinRewriteRules { get; private set; }
    }
}
