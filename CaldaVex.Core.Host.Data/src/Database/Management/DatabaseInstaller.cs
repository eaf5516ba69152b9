using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Host.Data.Database.Management
{
	/// <summary>
	/// Represents an installer that creates and updates a database using migrations.
	/// </summary>
	/// <typeparam name="TDbContext">The type of the database context.</typeparam>
	public sealed class DatabaseInstaller<TDbContext> : IDatabaseInstaller where TDbContext : DbContext
	{
		/// <summary>
		/// The migrations configuration.
		/// </summary>
		private readonly DbMigrationsConfiguration<TDbContext> migrationsConfiguration;

		/// <summary>
		/// Initializes a new instance of the <see cref="DatabaseInstaller{TDbContext}"/> class.
		/// </summary>
		/// <param name="migrationsConfiguration">The migrations configuration.</param>
		public DatabaseInstaller(DbMigrationsConfiguration<TDbContext> migrationsConfiguration)
		{
			AssertionHelper.NotNull(migrationsConfiguration, "migrationsConfiguration");

			this.migrationsConfiguration = migrationsConfiguration;
		}

		/// <summary>
		/// Creates the script that installs the database.
		/// </summary>
		/// <param name="connectionString">The connection string of the database.</param>
		/// <returns>The install script.</returns>
		public string CreateInstallScript(string connectionString)
		{
			AssertionHelper.NotNull(connectionString, "connectionString");

			// Install and update produce the same script: every pending migration against the
			// target database.
			return this.GenerateScript(connectionString);
		}

		/// <summary>
		/// Creates the script that updates the database.
		/// </summary>
		/// <param name="connectionString">The connection string of the database.</param>
		/// <returns>The update script.</returns>
		public string CreateUpdateScript(string connectionString)
		{
			AssertionHelper.NotNull(connectionString, "connectionString");

			return this.GenerateScript(connectionString);
		}

		/// <summary>
		/// Installs the database.
		/// </summary>
		/// <param name="connectionString">The connection string of the database.</param>
		public void InstallDatabase(string connectionString)
		{
			AssertionHelper.NotNull(connectionString, "connectionString");

			MigratorBase migrator = this.CreateDatabaseMigrator(connectionString);
			// Update applies all pending migrations, which also creates the database when it is
			// missing, so installing and updating are the same call.
			DatabaseExceptionHelper.WrapDatabaseInitialization(() => migrator.Update());
		}

		/// <summary>
		/// Updates the database.
		/// </summary>
		/// <param name="connectionString">The connection string of the database.</param>
		public void UpdateDatabase(string connectionString)
		{
			AssertionHelper.NotNull(connectionString, "connectionString");

			this.InstallDatabase(connectionString);
		}

		/// <summary>
		/// Creates a migrator that targets the specified database.
		/// </summary>
		/// <param name="connectionString">The connection string of the database.</param>
		/// <returns>The migrator.</returns>
		private MigratorBase CreateDatabaseMigrator(string connectionString)
		{
			AssertionHelper.NotNull(connectionString, "connectionString");

			var connectionInfo = new DbConnectionInfo(connectionString, "System.Data.SqlClient");
			// This changes the shared configuration object, so the last connection string used
			// stays set as its target.
			this.migrationsConfiguration.TargetDatabase = connectionInfo;

			return new DbMigrator(this.migrationsConfiguration);
		}

		/// <summary>
		/// Generates the script of all pending migrations.
		/// </summary>
		/// <param name="connectionString">The connection string of the database.</param>
		/// <returns>The script.</returns>
		private string GenerateScript(string connectionString)
		{
			AssertionHelper.NotNull(connectionString, "connectionString");

			// Passing null for both source and target scripts every migration from the current
			// database state up to the latest migration.
			return new MigratorScriptingDecorator(this.CreateDatabaseMigrator(connectionString)).ScriptUpdate(null, null);
		}
	}
}
