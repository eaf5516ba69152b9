/*
 * Holds the add-in section of the configuration: a nullable on/off flag and a string-to-string
 * rule map, both set once by the constructor and stored as passed.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V194.Model {
    internal sealed class AddInsConfiguration {

        public AddInsConfiguration(bool? areAddinsEnabled, IDictionary<string, string> addinRewriteRules) {
            this.AreAddinsEnabled = areAddinsEnabled;
            this.AddinRewriteRules = addinRewriteRules;
        }

        public bool? AreAddinsEnabled { get; }

        public IDictionary<string, string> AddinRewriteRules { get; }
    }
}
