/*
 * Holds the add-in settings: a nullable enabled flag, which can be absent, and a map of rewrite
 * rules. The dictionary reference is stored exactly as passed in, with no copy and no null check.
 */
using System.Collections.Generic;
using System.Xml.Schema;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V164.Model
{
    internal sealed class AddInsConfiguration
    {
        public AddInsConfiguration(bool? areAddinsEnabled, IDictionary<string, string> addinRewriteRules)
        {
            this.AreAddinsEnabled = areAddinsEnabled;
            this.AddinRewriteRules = addinRewriteRules;
        }

        public bool? AreAddinsEnabled { get; private set; }

        public IDictionary<string, string> AddinRewriteRules { get; private set; }
    }
}
