/*
 * Holds the add-in switch and the add-in rewrite rules as one value; only the constructor assigns
 * them, since the setters are private.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V177.Model
{
    /// <summary>
    /// Encapsulates the suite of properties that comprise the AddIns.
    /// </summary>
    internal sealed class AddInsConfiguration
    {
        /// <summary>
        /// The rules dictionary is kept by reference, not copied, so later changes the caller makes
        /// to it show through AddinRewriteRules.
        /// </summary>
        public AddInsConfiguration(bool? areAddinsEnabled, IDictionary<string, string> addinRewriteRules)
        {
            AreAddinsEnabled = areAddinsEnabled;
            AddinRewriteRules = addinRewriteRules;
        }

        #region Properties

        public bool? AreAddinsEnabled { get; private set; }
        public IDictionary<string, string> AddinRewriteRules { get; private set; }

        #endregion
    }
}
