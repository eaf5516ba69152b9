/*
 * Holds the add-in section of the configuration as a nullable on/off flag and a map of rewrite
 * rules, both stored as passed with no defaults or checks.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V172.Model
{
    internal sealed class AddInsConfiguration
    {
        #region Constructors

        /// <summary>
        /// The dictionary is kept by reference, not copied, so later changes the caller makes to it
        /// show through AddinRewriteRules.
        /// </summary>
        public AddInsConfiguration(bool? areAddinsEnabled, IDictionary<string, string> addinRewriteRules)
        {
            AreAddinsEnabled = areAddinsEnabled;
            AddinRewriteRules = addinRewriteRules;
        }

        #endregion Constructors

        #region Properties

        public bool? AreAddinsEnabled { get; private set; }

        public IDictionary<string, string> AddinRewriteRules { get; private set; }

        #endregion Properties
    }
}
