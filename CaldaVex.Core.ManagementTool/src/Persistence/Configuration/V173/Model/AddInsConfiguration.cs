/*
 * Carries the add-ins section: a nullable on/off flag and a string-to-string rule map. Both are
 * set once by the constructor and are read-only to other code.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V173.Model
{
    internal sealed class AddInsConfiguration
    {
        #region Constructors

        public AddInsConfiguration(bool? areAddinsEnabled, IDictionary<string, string> addinRewriteRules)
        {
            this.AreAddinsEnabled = areAddinsEnabled;
            this.AddinRewriteRules = addinRewriteRules;
        }

        #endregion

        #region Properties

        public bool? AreAddinsEnabled
        {
            get;
            private set;
        }

        /// <summary>
        /// Kept by reference and not copied, so later edits to the caller's dictionary show through
        /// here.
        /// </summary>
        public IDictionary<string, string> AddinRewriteRules
        {
            get;
            private set;
        }

        #endregion
    }
}
