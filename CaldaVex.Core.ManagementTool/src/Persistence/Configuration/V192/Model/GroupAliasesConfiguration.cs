/*
 * Settings for group aliases: a nullable enable flag and a database connection string. Unlike the
 * other model classes here, both properties have public setters, so they can change after
 * construction.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V192.Model
{
    internal sealed class GroupAliasesConfiguration
    {
        public GroupAliasesConfiguration(bool? areGroupAliasesEnabled, string databaseConnectionString)
        {
            this.AreGroupAliasesEnabled = areGroupAliasesEnabled;
            this.DatabaseConnectionString = databaseConnectionString;
        }

        public bool? AreGroupAliasesEnabled { get; set; }

        public string DatabaseConnectionString { get; set; }
    }
}
