/*
 * Holds the add-in section: a nullable on/off flag and a rewrite-rule dictionary. Both are stored
 * exactly as passed, and the dictionary is kept by reference rather than copied.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V174.Model
{
    using System.Collections.Generic;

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
