/*
 * Holds the group alias switch and its database connection string; unlike the other sections, both
 * properties have public setters, so their values can change after construction.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V194.Model {
    internal sealed class GroupAliasesConfiguration {

        public GroupAliasesConfiguration(bool? areGroupAliasesEnabled, string databaseConnectionString) {
            this.AreGroupAliasesEnabled = areGroupAliasesEnabled;
            this.DatabaseConnectionString = databaseConnectionString;
        }

        public bool? AreGroupAliasesEnabled { get; set; }

        public string DatabaseConnectionString { get; set; }
    }
}
