/*
 * Supplies the three pooling-specific pieces that AbstractDatabaseVerifier needs to check a
 * session pool database: the migrations configuration, the first migration, and a way to open a
 * context on a given connection string. The base class decides how these pieces are used together.
 */
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;
using CaldaVex.Core.Host.Data.Database;
using CaldaVex.Core.Host.Data.Database.Management;
using CaldaVex.Core.Host.Data.Pooling.Migrations;

namespace CaldaVex.Core.Host.Data.Pooling.Management
{
    /// <summary>
    /// An implementation of <see cref="AbstractDatabaseVerifier{TDbContext}"/> for the pooling database.
    /// </summary>
    internal sealed class PoolingDatabaseVerifier : AbstractDatabaseVerifier<SessionPoolDbContext>
    {
        #region Protected Methods

        /// <summary>
        /// <see cref="AbstractDatabaseVerifier{TDbContext}.GetMigrationsConfiguration"/>
        /// </summary>
        protected override DbMigrationsConfiguration<SessionPoolDbContext> GetMigrationsConfiguration()
        {
            // Uses the constructor's settings unchanged, so automatic migrations are off here,
            // unlike in the installer's configuration.
            return new MigrationConfiguration();
        }

        /// <summary>
        /// <see cref="AbstractDatabaseVerifier{TDbContext}.GetInitialMigrationMetadata"/>
        /// </summary>
        protected override IMigrationMetadata GetInitialMigrationMetadata()
        {
            // InitialCreate implements IMigrationMetadata in its designer partial, which provides
            // the migration Id and the target model read from resources.
            return new InitialCreate();
        }

        /// <summary>
        /// <see cref="AbstractDatabaseVerifier{TDbContext}.CreateDbContext"/>
        /// </summary>
        protected override IWrappedDbContext CreateDbContext(string connectionString)
        {
            // The string is passed through to DbContext, which accepts either a connection string
            // name or a full connection string.
            return new SessionPoolDbContext(connectionString);
        }

        #endregion
    }
}
