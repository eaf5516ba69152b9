/*
 * Holds the add-in settings read for this configuration layout: a three-state flag that enables
 * add-ins, and a string-to-string map of rewrite rules.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V167.Model
{
    internal sealed class AddInsConfiguration
    {
        public AddInsConfiguration(bool? areAddinsEnabled, IDictionary<string, string> addinRewriteRules)
        {
            AreAddinsEnabled    = areAddinsEnabled;
            AddinRewriteRules   = addinRewriteRules;
        }

        public bool? AreAddinsEnabled { get; private set; }

        /// <summary>
        /// The constructor stores the caller's dictionary by reference, so later changes the caller
        /// makes to it show through this property.
        /// </summary>
        public IDictionary<string, string> AddinRewriteRules { get; private set; }
    }
}
