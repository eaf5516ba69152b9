/*
 * Holds the add-in settings as a nullable on/off flag and a string-to-string rewrite rule map,
 * keeping the same dictionary reference the caller passes in.
 */
using System;
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V39.Model
{
    internal sealed class AddInsConfiguration
    {
        public AddInsConfiguration(Boolean? areAddinsEnabled, IDictionary<String, String> addinRewriteRules)
        {
            AreAddinsEnabled = areAddinsEnabled;
            AddinRewriteRules = addinRewriteRules;
        }

        #region Properties
        
        public Boolean? AreAddinsEnabled { get; private set; }
        public IDictionary<String, String> AddinRewriteRules { get; private set; }

        #endregion
    }
}
