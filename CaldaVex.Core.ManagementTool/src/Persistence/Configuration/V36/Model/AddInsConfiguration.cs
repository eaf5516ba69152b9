using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V36.Model {
    /// <summary>
    /// Contains the saved staging configuration settings relating to add-ins.
    /// </summary>
    internal sealed class AddInsConfiguration {
        /// <summary>
        /// Initialises a new instance of the <see cref="AddInsConfiguration"/> class.
        /// </summary>
        /// <param name="areAddinsEnabled"><c>true</c> if add-ins are enabled, <c>false</c> otherwise.</param>
        /// <param name="addinRewriteRules">A dictionary of source URLs to their destination equivalents.</param>
        public AddInsConfiguration(bool? areAddinsEnabled, IDictionary<string, string> addinRewriteRules) {
            // The dictionary is stored as given and is not copied. A null enabled flag means the
            // setting carried no value.
            this.AreAddinsEnabled = areAddinsEnabled;
            this.AddinRewriteRules = addinRewriteRules;
        }

        /// <summary>
        /// Gets an indicator as to whether or not add-ins are enabled.
        /// </summary>
        public bool? AreAddinsEnabled { get; private set; }

        /// <summary>
        /// Gets a set of URL source to destination rewrite pairs.
        /// </summary>
        public IDictionary<string, string> AddinRewriteRules { get; private set; }
    }
}
