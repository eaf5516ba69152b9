namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V215.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// Represents the values of the UCMA AddIn configuration.
    /// Properties can potentially be null depending on whether or not they are stored in the configuration uploaded.
    /// Calling code will have to decide how to handle null properties e.g. when applying the values to another configuration or displaying them in the GUI.
    /// </summary>
    internal sealed class AddInsConfiguration
    {
        /// <summary>
        /// The rewrite rules dictionary is stored by reference and is not copied.
        /// </summary>
        public AddInsConfiguration(bool? areAddinsEnabled, IDictionary<string, string> addinRewriteRules)
        {
            this.AreAddinsEnabled = areAddinsEnabled;
            this.AddinRewriteRules = addinRewriteRules;
        }

        /// <summary>
        /// A value of null means this setting was absent from the configuration uploaded.
        /// </summary>
        public bool? AreAddinsEnabled { get; private set; }

        /// <summary>
        /// Each rule maps a key string to its replacement. The value is null when the setting was
        /// absent.
        /// </summary>
        public IDictionary<string, string> AddinRewriteRules { get; private set; }
    }
}
