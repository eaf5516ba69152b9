using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V310.Model
{
    /// <summary>
    /// Class representing the AddIns configuration.
    /// </summary>
    internal sealed class AddInsConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AddInsConfiguration"/> class.
        /// </summary>
        /// <param name="areAddinsEnabled">Whether addins are enabled.</param>
        /// <param name="addinRewriteRules">Addin rewrite rules.</param>
        public AddInsConfiguration(bool? areAddinsEnabled, IDictionary<string, string> addinRewriteRules)
        {
            // A null value means the setting was not given. It is kept apart from false and is not
            // defaulted here.
            this.AreAddinsEnabled = areAddinsEnabled;
            // The dictionary reference is stored as passed, without a copy.
            this.AddinRewriteRules = addinRewriteRules;
        }

        /// <summary>
        /// Returns whether Add-ins are enabled.
        /// </summary>
        public bool? AreAddinsEnabled { get; private set;}
        
        /// <summary>
        /// Returns a collection indicating what Add-in APIs and versions should be upgrade to what versions.
        /// </summary>
        public IDictionary<string, string> AddinRewriteRules { get; private set;}
    }
}
