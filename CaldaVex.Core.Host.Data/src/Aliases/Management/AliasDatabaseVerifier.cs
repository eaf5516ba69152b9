/*
 * Fills in the alias-specific parts that AbstractDatabaseVerifier<AliasDbContext> asks for. These
 * are the migrations configuration, the metadata of the Initial migration, and a wrapped context
 * opened on a given connection string.
 */
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;
using CaldaVex.Core.Host.Data.Aliases.Migrations;
using CaldaVex.Core.Host.Data.Database;
using CaldaVex.Core.Host.Data.Database.Management;

namespace CaldaVex.Core.Host.Data.Aliases.Management
{
    internal sealed class AliasDatabaseVerifier : AbstractDatabaseVerifier<AliasDbContext>
    {
        protected override DbMigrationsConfiguration<AliasDbContext> GetMigrationsConfiguration()
        {
            // This must stay in step with the configuration that AliasDatabaseInstallerFactory
            // hands to the installer.
            return new Migrations.Configuration();
        }

        protected override IMigrationMetadata GetInitialMigrationMetadata()
        {
            // Initial implements IMigrationMetadata in its designer part, which gives the base
            // class its Id, a null Source and the Target read from resources.
            return new Initial();
        }

        protected override IWrappedDbContext CreateDbContext(string connectionString)
        {
            // Each call builds a new factory for the given connection string and creates one
            // context from it.
            return new AliasDbContextFactory(connectionString).Create();
        }
    }
}
