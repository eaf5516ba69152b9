namespace CaldaVex.Core.Host.Data.Configuration.GroupAliases
{
    /// <summary>
    /// Provides an object that is used to store group aliases configuration.
    /// </summary>
    public class GroupAliasesConfiguration : IReadOnlyGroupAliasesConfiguration, IDatabaseConnectionConfiguration
    {
        #region IGroupAliasesConfiguration implementation

        /// <summary>
        /// Gets or sets the group aliases database connection string.
        /// <para>This value represents a connection to the group aliases database.</para>
        /// </summary>
        /// <value>
        /// The group aliases database connection string.
        /// </value>
        public string DatabaseConnectionString { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this group aliases are enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if group aliases are enabled; <c>false</c> otherwise.
        /// </value>
        public bool AreGroupAliasesEnabled { get; set; }
        #endregion
    }
}
