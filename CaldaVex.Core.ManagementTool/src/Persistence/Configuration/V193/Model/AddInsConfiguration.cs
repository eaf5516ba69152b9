/*
 * Immutable holder for the add-ins settings: a nullable enabled flag and a string-to-string map of
 * rewrite rules.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V193.Model
{
    internal sealed class AddInsConfiguration
    {
        public AddInsConfiguration(
            bool? areAddinsEnabled,
            IDictionary<string, string> addinRewriteRules)
        {
            this.AreAddinsEnabled = areAddinsEnabled;
            // Only the dictionary reference is stored, so later changes the caller makes to that
            // dictionary show through this property.
            this.AddinRewriteRules = addinRewriteRules;
        }

        public bool? AreAddinsEnabled
        {
            get;
        }

        public IDictionary<string, string> AddinRewriteRules
        {
            get;
        }
    }
}
