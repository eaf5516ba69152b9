/*
 * Holds add-in settings fixed at construction: a nullable enable flag and a rewrite-rule map whose
 * reference is stored as given, so later changes to that map show through.
 */
using System;
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V311.Model
{
    internal sealed class AddInsConfiguration
    {
        public AddInsConfiguration(bool? areAddinsEnabled, IDictionary<String, String> addinRewriteRules)
        {
            AreAddinsEnabled = areAddinsEnabled;
            AddinRewriteRules = addinRewriteRules;
        }

        public bool? AreAddinsEnabled { get; private set; }

        public IDictionary<String, String> AddinRewriteRules { get; private set; }
    }
}
