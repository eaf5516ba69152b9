using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;
using System.Data.SqlClient;
using System.Linq;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Host.Data.Database.Management
{
	/// <summary>
	/// Represents a base verifier of the installation state of a database.
	/// </summary>
	/// <typeparam name="TDbContext">The type of the database context.</typeparam>
	public abstract class AbstractDatabaseVerifier<TDbContext> : IDatabaseVerifier where TDbContext : DbContext
	{
		/// <summary>
		/// The result returned when the database is up to date.
		/// </summary>
		private static readonly IDatabaseVerificationResult ValidResult = new ValidDatabaseVerificationResult();

		/// <summary>
		/// The result returned when the database does not exist.
		/// </summary>
		private static readonly IDatabaseVerificationResult CreateAndInstallRequiredResult = new CreateAndInstallRequiredDatabaseVerificationResult();

		/// <summary>
		/// The result returned when the database exists but is not installed.
		/// </summary>
		private static readonly IDatabaseVerificationResult InstallRequiredResult = new InstallRequiredDatabaseVerificationResult();

		/// <summary>
		/// Verifies the connection to the database and its installation state.
		/// </summary>
		/// <param name="connectionString">The connection string of the database.</param>
		/// <returns>The result of the verification.</returns>
		public IDatabaseVerificationResult VerifyConnection(string connectionString)
		{
			AssertionHelper.NotNull(connectionString, "connectionString");

			// A malformed connection string is rejected before any connection is tried, so it is
			// reported as ArgumentException and not as a database failure.
			AssertConnectionStringValid(connectionString);

			if (!this.VerifyDatabaseExists(connectionString))
			{
				return CreateAndInstallRequiredResult;
			}

			List<string> pendingMigrations = this.GetPendingMigrationIdentifiers(connectionString).ToList();
			if (!pendingMigrations.Any())
			{
				return ValidResult;
			}

			// When the only pending migration is the initial one, the database exists but is still
			// empty, which calls for an install rather than an upgrade.
			if (pendingMigrations.Count == 1 && pendingMigrations.All(migrationId => string.Equals(migrationId, this.GetInitialMigrationMetadata().Id, StringComparison.Ordinal)))
			{
				return InstallRequiredResult;
			}

			return new UpdateRequiredDatabaseVerificationResult(pendingMigrations);
		}

		/// <summary>
		/// Gets the migrations configuration.
		/// </summary>
		/// <returns>The migrations configuration.</returns>
		protected abstract DbMigrationsConfiguration<TDbContext> GetMigrationsConfiguration();

		/// <summary>
		/// Gets the metadata of the initial migration.
		/// </summary>
		/// <returns>The metadata of the initial migration.</returns>
		protected abstract IMigrationMetadata GetInitialMigrationMetadata();

		/// <summary>
		/// Creates a database context for the specified connection string.
		/// </summary>
		/// <param name="connectionString">The connection string of the database.</param>
		/// <returns>The database context.</returns>
		protected abstract IWrappedDbContext CreateDbContext(string connectionString);

		/// <summary>
		/// Asserts that the specified connection string is valid.
		/// </summary>
		/// <param name="connectionString">The connection string to check.</param>
		private static void AssertConnectionStringValid(string connectionString)
		{
			AssertionHelper.NotNull(connectionString, "connectionString");

			if (string.IsNullOrWhiteSpace(connectionString))
			{
				throw new ArgumentException("Cannot verify the connection of an empty connection string.", "connectionString");
			}

			var builder = new SqlConnectionStringBuilder();
			try
			{
				// Assigning the string parses it, and that is the whole validity check; the parsed
				// result is not used.
				builder.ConnectionString = connectionString;
			}
			catch (ArgumentException aex)
			{
				throw new ArgumentException("The specified connection string is not valid. See the inner exception for details.", "connectionString", aex);
			}
			catch (FormatException fex)
			{
				throw new ArgumentException("The specified connection string is not well formatted. See the inner exception for details.", "connectionString", fex);
			}
		}

		/// <summary>
		/// Gets the identifiers of the migrations that are not applied to the database.
		/// </summary>
		/// <param name="connectionString">The connection string of the database.</param>
		/// <returns>The identifiers of the pending migrations.</returns>
		private IEnumerable<string> GetPendingMigrationIdentifiers(string connectionString)
		{
			AssertionHelper.NotNull(connectionString, "connectionString");

			try
			{
				var connectionInfo = new DbConnectionInfo(connectionString, "System.Data.SqlClient");
				DbMigrationsConfiguration<TDbContext> configuration = this.GetMigrationsConfiguration();
				configuration.TargetDatabase = connectionInfo;

				var migrator = new DbMigrator(configuration);
				return DatabaseExceptionHelper.WrapQueryOrUpdate(() => migrator.GetPendingMigrations());
			}
			catch (DatabaseOperationException dex)
			{
				throw new DatabaseOperationException("Failed to verify database connection as the database installation state could not be queried. See the inner exception for details.", dex, dex.FailureReason);
			}
		}

		/// <summary>
		/// Verifies that the database exists.
		/// </summary>
		/// <param name="connectionString">The connection string of the database.</param>
		/// <returns><see langword="true"/> if the database exists; otherwise <see langword="false"/>.</returns>
		private bool VerifyDatabaseExists(string connectionString)
		{
			AssertionHelper.NotNull(connectionString, "connectionString");

			try
			{
				using (IWrappedDbContext context = this.CreateDbContext(connectionString))
				{
					// Opening a connection is enough to tell whether the database exists, because
					// a missing database fails with InvalidDatabase; this relies on OpenConnection
					// translating error 4060 without the permissions flag.
					context.OpenConnection();
				}

				return true;
			}
			catch (DatabaseOperationException dex)
			{
				if (dex.FailureReason == DatabaseOperationFailureReason.InvalidDatabase)
				{
					return false;
				}

				// The failure reason is copied to the outer exception, so callers can still tell
				// the cause, such as bad credentials, apart from a missing database.
				throw new DatabaseOperationException("Failed to verify database connection as a connection to the database could not be made. See the inner exception for details.", dex, dex.FailureReason);
			}
		}
	}
}
