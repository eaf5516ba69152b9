/*
 * Holds the add-in settings as a nullable enabled flag and a rewrite-rule dictionary; both are
 * stored as given, and the dictionary is the caller's own instance, not a copy.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V171.Model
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
