/*
 * Holds the add-ins section of configuration: a nullable switch for whether add-ins are enabled
 * and a string-to-string map of add-in rewrite rules, both set once by the constructor.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V162.Model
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
