/*
 * Holds the add-in settings, which are a nullable on/off flag and a map of string rewrite rules.
 * The constructor sets both, and they have no public setter.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V30.Model
{
    internal sealed class AddInsConfiguration
    {
        public AddInsConfiguration(bool? areAddinsEnabled, IDictionary<string, string> addinRewriteRules)
        {
            AreAddinsEnabled = areAddinsEnabled;
            AddinRewriteRules = addinRewriteRules;
        }

        public bool? AreAddinsEnabled { get; private set; }
        public IDictionary<string, string> AddinRewriteRules { get; private set; }
    }
}
