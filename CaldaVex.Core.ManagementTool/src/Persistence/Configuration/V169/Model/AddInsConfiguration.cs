using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V169.Model
{
    /// <summary>
    /// Class encapsulating the general configuration for add-ins. This essentially represents the general add-in configuration within
    /// the staging configuration file format.
    /// </summary>
    internal sealed class AddInsConfiguration
    {
        /// <summary>
        /// Construct a new instance.
        /// </summary>
        /// <param name="areAddinsEnabled">
        /// Value of the 'Add-ins' setting.
        /// </param>
        /// <param name="addinRewriteRules">
        /// Key/value pairs representing the 'AddInRewriteRules' setting.
        /// </param>
        public AddInsConfiguration(
            bool? areAddinsEnabled,
            IDictionary<string, string> addinRewriteRules)
        {
            // Null means the 'Add-ins' setting was absent, not false.
            AreAddinsEnabled = areAddinsEnabled;
            // The dictionary is kept by reference, so changes the caller makes to it afterwards
            // are visible through this instance.
            AddinRewriteRules = addinRewriteRules;
        }

        ///<summary>
        /// Gets the 'Add-ins' setting.
        /// </summary>
        public bool? AreAddinsEnabled { get; private set; }

        /// <summary>
        /// Gets the 'AddInRewriteRules' setting.
        /// </summary>
        public IDictionary<string, string> AddinRewriteRules { get; private set; }
    }
}
