using CaldaVex.Core.Host.Data.Configuration.GroupAliases;

namespace CaldaVex.Core.ManagementTool.Model
{
    /// <summary>
    /// A wrapper for the ingestible
    /// <code>GroupAliasesConfiguration</code>, with the added ability to be cloned.
    /// </summary>
    internal sealed class CloneableGroupAliasesConfiguration : GroupAliasesConfiguration
    {
        #region Public methods

        /// <summary>
        /// Produces a clone of this instance.
        /// </summary>
        /// <returns>A shallow copy of this instance.</returns>
        public object Clone()
        {
            // Only these two properties are copied. Any other inherited members keep their default
            // values in the copy.
            var copy = new CloneableGroupAliasesConfiguration
            {
                AreGroupAliasesEnabled = AreGroupAliasesEnabled,
                DatabaseConnectionString = DatabaseConnectionString
            };
            return copy;
        }

        #endregion
    }
}
