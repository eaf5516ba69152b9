/*
 * Holds the group-aliases flag and its database connection string. Unlike the other section models
 * here, both properties have public setters, so the values can change after construction.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V193.Model
{
    internal sealed class GroupAliasesConfiguration
    {
        public GroupAliasesConfiguration(bool? areGroupAliasesEnabled, string databaseConnectionString)
        {
            this.AreGroupAliasesEnabled = areGroupAliasesEnabled;
            this.DatabaseConnectionString = databaseConnectionString;
        }

        public bool? AreGroupAliasesEnabled
        {
            get;
            set;
        }

        public string DatabaseConnectionString
        {
            get;
            set;
        }
    }
}
