/*
 * Provides the two management objects for the session pool database: an installer that applies EF
 * migrations for SessionPoolDbContext, and a verifier that checks an existing database against
 * that same context.
 */
using CaldaVex.Core.Host.Data.Database.Management;
using CaldaVex.Core.Host.Data.Pooling.Migrations;

namespace CaldaVex.Core.Host.Data.Pooling.Management
{
    /// <summary>
    /// An implementation of <see cref="IDatabaseInstallerFactory"/> for the pooling database.
    /// </summary>
    public sealed class PoolingDatabaseInstallerFactory : IDatabaseInstallerFactory
    {
        #region Public Methods

        /// <summary>
        /// <see cref="IDatabaseInstallerFactory.CreateInstaller"/>
        /// </summary>
        public IDatabaseInstaller CreateInstaller()
        {
            // The object initializer runs after the MigrationConfiguration constructor, so
            // AutomaticMigrationsEnabled ends up true for the installer, overriding the false that
            // the constructor sets. The ContextKey is the same value the constructor already uses.
            return new DatabaseInstaller<SessionPoolDbContext>(new MigrationConfiguration
            {
                ContextKey = "CaldaVex.Core.Host.Data.SessionPoolDbContext",
                AutomaticMigrationsEnabled = true
            });
        }

        /// <summary>
        /// <see cref="IDatabaseInstallerFactory.CreateVerifier"/>
        /// </summary>
        public IDatabaseVerifier CreateVerifier()
        {
            // Each call returns a new verifier.
            return new PoolingDatabaseVerifier();
        }

        #endregion
    }
}
