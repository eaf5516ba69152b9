/*
 * Immutable holder for the add-in settings: a nullable on/off flag and a string-to-string map of
 * rewrite rules, both stored exactly as passed to the constructor.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V192.Model
{
    internal sealed class AddInsConfiguration
    {
        public AddInsConfiguration(bool? areAddinsEnabled, IDictionary<string, string> addinRewriteRules)
        {
            this.AreAddinsEnabled = areAddinsEnabled;
            this.AddinRewriteRules = addinRewriteRules;
        }

        public bool? AreAddinsEnabled { get; }

        public IDictionary<string, string> AddinRewriteRules { get; }
    }
}
