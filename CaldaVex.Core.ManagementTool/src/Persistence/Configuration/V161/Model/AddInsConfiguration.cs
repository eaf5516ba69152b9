namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V161.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// The AddInsConfiguration class encapsulates add-in related configuration.
    /// </summary>
    internal sealed class AddInsConfiguration
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="AddInsConfiguration"/> class.
        /// </summary>
        /// <param name="areAddinsEnabled">
        /// Whether the feature is enabled.
        /// </param>
        /// <param name="addinRewriteRules">
        /// A dictionary containing configuration that maps add-in names to new add-in names.
        /// </param>
        public AddInsConfiguration(bool? areAddinsEnabled, IDictionary<string, string> addinRewriteRules)
        {
            this.AreAddinsEnabled = areAddinsEnabled;
            // The dictionary is stored by reference, so changes the caller makes later are seen
            // through AddinRewriteRules.
            this.AddinRewriteRules = addinRewriteRules;
        }

        /// <summary>
        /// Gets whether the Web Client add-in feature is enabled.
        /// </summary>
        public bool? AreAddinsEnabled
        {
            get; private set;
        }

        /// <summary>
        /// Gets the add-in name rewrite rules.
        /// </summary>
        public IDictionary<string, string> AddinRewriteRules
        {
            get; private set;
        }
    }
}
