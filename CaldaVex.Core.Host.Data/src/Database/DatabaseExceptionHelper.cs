/*
 * Turns exceptions from Entity Framework and the SQL Server client into
 * DatabaseOperationException, each tagged with a DatabaseOperationFailureReason. There are
 * wrappers for connection initialization, database initialization, and query or update work in
 * synchronous and asynchronous forms. Each runs the caller's delegate, catches known exception
 * types, looks for a SqlException nested inside, and passes it to WrapSqlException, which maps the
 * first SqlError number to a reason. WrapSqlException throws on every path, so the throw after
 * each call to it only runs when no SqlException was found. Exceptions of other types pass through
 * unchanged, and the class holds no state.
 */
using System;
using System.Data.Entity.Core;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Validation;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Host.Data.Database
{
	/// <summary>
	/// Provides helper methods for database operation exception handling.
	/// </summary>
	internal static class DatabaseExceptionHelper
	{
		/// <summary>
		/// Error codes for SQL exceptions.
		/// </summary>
		/// <remarks>
		/// https://msdn.microsoft.com/en-au/library/cc645603.aspx
		/// https://mcsf.microsoft.com/error-codes-and-descriptions-for-microsoft-sql-server-2012-and-sql-azure-database-all.aspx
		/// https://msdn.microsoft.com/en-au/library/cc645923.aspx
		/// https://msdn.microsoft.com/en-us/library/cc645601.aspx
		/// https://blogs.msdn.microsoft.com/sqlserver_programmability_and_tips/2010/05/28/retry-logic-for-transient-failures-in-sql-azure/
		/// </remarks>
		private const int CouldNotOpenConnectionErrorCode = 53;
		/// <summary>
		/// Every constant here is matched against SqlError.Number in WrapSqlException; a number
		/// with no case there falls through to the Unknown reason.
		/// </summary>
		private const int HostDidNotRespondErrorCode = 10060;
		private const int ConnectionActivelyRefusedErrorCode = 10061;
		private const int ConnectionRefusedErrorCode = 1225;
		private const int LoginFailedErrorCode = 18456;
		/// <summary>
		/// The reason for this code is not fixed: it depends on the
		/// treatInvalidDatabaseAsPermissionsError flag passed by the calling wrapper.
		/// </summary>
		private const int CannotOpenDatabaseError = 4060;
		private const int ConnectionForciblyClosedErrorCode = 10054;
		private const int NetworkNameNoLongerAvailableErrorCode = 64;
		private const int CouldNotOpenNamedPipeErrorCode = 2;
		private const int PermissionDeniedOnDatabaseErrorCode = 262;
		private const int PermissionDeniedOnDatabaseObjectErrorCode = 229;
		/// <summary>
		/// The unique key and unique index codes both map to UniqueKeyViolated, so callers can tell
		/// them apart only through the message or the inner exception.
		/// </summary>
		private const int UniqueKeyViolationErrorCode = 2627;
		private const int UniqueIndexViolationErrorCode = 2601;
		private const int InvalidColumnNameErrorCode = 207;
		private const int InvalidObjectNameErrorCode = 208;
		private const int ConversionOverflowErrorCode = 242;
		private const int ConnectionStringInvalidErrorCode = 87;
		private const int PasswordExpired = 18487;

		/// <summary>
		/// When an invalid server instance is specified (infinite timeout).
		/// </summary>
		private const int InvalidServerInstanceErrorCode = -1;

		/// <summary>
		/// Error codes supported by SQL Azure that should be handled with retry logic.
		/// </summary>
		/// <remarks>
		/// https://blogs.msdn.microsoft.com/sqlserver_programmability_and_tips/2010/05/28/retry-logic-for-transient-failures-in-sql-azure/
		/// </remarks>
		private const int ConnectionTimeoutErrorCode = -2;

		/// <summary>
		/// Wraps a database connection initialization function to handle exceptions thrown during the initial database connection and public them as <see cref="DatabaseOperationException"/>.
		/// </summary>
		/// <param name="action">The database initialization operation to wrap.</param>
		/// <exception cref="DatabaseOperationException">
		/// Thrown if operation fails.
		/// </exception>
		public static void WrapConnectionInitialization(Action action)
		{
			AssertionHelper.NotNull(action, "action");

			try
			{
				action();
			}
			catch (System.Data.DataException dex)
			{
				// Only the chain DataException, then EntityException, then SqlException is
				// recognized here. A SqlException sitting directly inside the DataException is not
				// inspected, and that case ends in the Unknown throw below.
				if (dex.InnerException is EntityException && dex.InnerException.InnerException is SqlException)
				{
					// The flag is false here, so a cannot-open-database error becomes
					// InvalidDatabase. AbstractDatabaseVerifier.VerifyDatabaseExists reads that
					// reason as "database does not exist" rather than as a failure.
					WrapSqlException("initialize connection", (SqlException)dex.InnerException.InnerException, treatInvalidDatabaseAsPermissionsError: false);
				}

				// Reached only when no nested SqlException matched, because WrapSqlException never
				// returns normally. The original DataException is kept as the inner exception.
				throw new DatabaseOperationException("Failed to initialize connection as an unknown error has occurred. See the inner exception for details.", dex, DatabaseOperationFailureReason.Unknown);
			}
			catch (SqlException sqlEx)
			{
				// WrapSqlException always throws, so control never leaves this catch normally.
				WrapSqlException("initialize connection", sqlEx, treatInvalidDatabaseAsPermissionsError: false);
			}
		}

		/// <summary>
		/// Wraps a database initialization function to handle exceptions thrown during the initial database connection and public them as <see cref="DatabaseOperationException"/>.
		/// </summary>
		/// <param name="action">The database initialization operation to wrap.</param>
		/// <exception cref="DatabaseOperationException">
		/// Thrown if operation fails.
		/// </exception>
		public static void WrapDatabaseInitialization(Action action)
		{
			AssertionHelper.NotNull(action, "action");

			try
			{
				action();
			}
			catch (System.Data.DataException dex)
			{
				// Both shapes are checked: a SqlException directly inside, then one nested in an
				// EntityException. If the first check matches, it throws, so the second runs only
				// when the direct inner exception is not a SqlException.
				var sqlEx = dex.InnerException as SqlException;
				if (sqlEx != null)
				{
					// The flag is true on all three initialization calls. A cannot-open-database
					// error is therefore reported as InvalidPermissions, the reason
					// DatabaseInstaller.InstallDatabase sees when migrator.Update fails that way.
					WrapSqlException("initialize database", sqlEx, treatInvalidDatabaseAsPermissionsError: true);
				}
				
				if (dex.InnerException is EntityException && dex.InnerException.InnerException is SqlException)
				{
					WrapSqlException("initialize database", (SqlException)dex.InnerException.InnerException, treatInvalidDatabaseAsPermissionsError: true);
				}

				throw new DatabaseOperationException("Failed to initialize database due to an unknown error. See the inner exception for details.", dex, DatabaseOperationFailureReason.Unknown);
			}
			catch (SqlException sqlEx)
			{
				WrapSqlException("initialize database", sqlEx, treatInvalidDatabaseAsPermissionsError: true);
			}
		}

		/// <summary>
		/// Wraps a database query or update function to handle exceptions thrown during query execution.
		/// </summary>
		/// <param name="func">The query or update operation to wrap.</param>
		/// <exception cref="DatabaseOperationException">
		/// Thrown if <paramref name="func"/> fails.
		/// </exception>
		/// <returns>A <see cref="Task{TResult}"/> representing the value returned by the query or update operation.</returns>
		public static async Task<TResult> WrapQueryOrUpdateAsync<TResult>(Func<Task<TResult>> func)
		{
			AssertionHelper.NotNull(func, "func");

			try
			{
				// The await sits inside the try so that faults from the returned task, such as a
				// failing ToListAsync, are caught. Without it only synchronous throws from func
				// would be translated.
				return await func();
			}
			catch (InvalidOperationException iex)
			{
				// Every InvalidOperationException is mapped to OperationAlreadyInProgress whatever
				// its actual cause; the inner exception keeps the real message.
				throw new DatabaseOperationException("Failed to execute database operation as an operation is already in progress.", iex, DatabaseOperationFailureReason.OperationAlreadyInProgress);
			}
			catch (DbEntityValidationException evex)
			{
				throw new DatabaseOperationException("Failed to execute database operation the model data is not valid. See the inner exception for details.", evex, DatabaseOperationFailureReason.InvalidData);
			}
			catch (DbUpdateConcurrencyException ucex)
			{
				// DbUpdateConcurrencyException derives from DbUpdateException, so this catch must
				// stay before the DbUpdateException one. Likewise, every specific data exception
				// here must come before the general DataException catch at the end.
				throw new DatabaseOperationException("Failed to execute database operation as a concurrent update has occurred. See the inner exception for details.", ucex, DatabaseOperationFailureReason.ConcurrentUpdate);
			}
			catch (DbUpdateException updateEx)
			{
				// Only an UpdateException directly wrapping a SqlException is unwrapped. For
				// example, inserting a duplicate AggregateId and EventId pair would map to
				// UniqueKeyViolated if the first SqlError number is UniqueIndexViolationErrorCode.
				if (updateEx.InnerException is UpdateException && updateEx.InnerException.InnerException is SqlException)
				{
					WrapSqlException("execute database operation", (SqlException)updateEx.InnerException.InnerException, treatInvalidDatabaseAsPermissionsError: false);
				}

				throw new DatabaseOperationException("Failed to execute database operation as an unknown database update error has occurred. See the inner exception for details.", updateEx, DatabaseOperationFailureReason.Unknown);
			}
			catch (EntityException eex)
			{
				// The SqlException may be nested under several EntityException layers, so the
				// helper walks the chain instead of checking one level.
				var sqlEx = UnwrapEntityException(eex);
				if (sqlEx != null)
				{
					WrapSqlException("execute database operation", sqlEx, treatInvalidDatabaseAsPermissionsError: false);
				}

				throw new DatabaseOperationException("Failed to execute database operation as an unknown entity error has occurred. See the inner exception for details.", eex, DatabaseOperationFailureReason.Unknown);
			}
			catch (CommitFailedException cex)
			{
				// Only a SqlException directly inside the commit failure is inspected; any other
				// inner type leads to the Unknown throw below.
				var sqlEx = cex.InnerException as SqlException;
				if (sqlEx != null)
				{
					WrapSqlException("execute database operation", sqlEx, treatInvalidDatabaseAsPermissionsError: false);
				}

				throw new DatabaseOperationException("Failed to execute database operation as an unknown error occurred while committing the transaction. See the inner exception for details.", cex, DatabaseOperationFailureReason.Unknown);
			}
			catch (System.Data.DataException dex)
			{
				// This catch comes last and takes any remaining DataException, inspecting only its
				// direct inner exception.
				var sqlEx = dex.InnerException as SqlException;
				if (sqlEx != null)
				{
					WrapSqlException("execute database operation", sqlEx, treatInvalidDatabaseAsPermissionsError: false);
				}

				throw new DatabaseOperationException("Failed to execute database operation as an unknown error occurred. See the inner exception for details.", dex, DatabaseOperationFailureReason.Unknown);
			}
		}

		/// <summary>
		/// Wraps a database query or update function to handle exceptions thrown during query execution.
		/// </summary>
		/// <param name="func">The query or update operation to wrap.</param>
		/// <exception cref="DatabaseOperationException">
		/// Thrown if <paramref name="func"/> fails.
		/// </exception>
		/// <returns>The value returned by the query or update operation.</returns>
		public static TResult WrapQueryOrUpdate<TResult>(Func<TResult> func)
		{
			// A synchronous twin of WrapQueryOrUpdateAsync with the same catch ladder and reasons.
			// When a mapping changes, keep the two in step. AbstractDatabaseVerifier uses this
			// version around GetPendingMigrations.
			AssertionHelper.NotNull(func, "func");

			try
			{
				// The value is returned exactly as func produced it; only exceptions thrown during
				// this call are translated.
				return func();
			}
			catch (InvalidOperationException ex)
			{
				throw new DatabaseOperationException("Failed to execute database operation as an operation is already in progress.", ex, DatabaseOperationFailureReason.OperationAlreadyInProgress);
			}
			catch (DbEntityValidationException ex)
			{
				throw new DatabaseOperationException("Failed to execute database operation the model data is not valid. See the inner exception for details.", ex, DatabaseOperationFailureReason.InvalidData);
			}
			catch (DbUpdateConcurrencyException dbeEx)
			{
				throw new DatabaseOperationException("Failed to execute database operation as a concurrent update has occurred. See the inner exception for details.", dbeEx, DatabaseOperationFailureReason.ConcurrentUpdate);
			}
			catch (DbUpdateException updateEx)
			{
				if (updateEx.InnerException is UpdateException && updateEx.InnerException.InnerException is SqlException)
				{
					WrapSqlException("execute database operation", (SqlException)updateEx.InnerException.InnerException, treatInvalidDatabaseAsPermissionsError: false);
				}

				throw new DatabaseOperationException("Failed to execute database operation as an unknown database update error has occurred. See the inner exception for details.", updateEx, DatabaseOperationFailureReason.Unknown);
			}
			catch (EntityException eex)
			{
				var sqlEx = UnwrapEntityException(eex);
				if (sqlEx != null)
				{
					WrapSqlException("execute database operation", sqlEx, treatInvalidDatabaseAsPermissionsError: false);
				}

				throw new DatabaseOperationException("Failed to execute database operation as an unknown entity error has occurred. See the inner exception for details.", eex, DatabaseOperationFailureReason.Unknown);
			}
			catch (CommitFailedException cex)
			{
				var sqlEx = cex.InnerException as SqlException;
				if (sqlEx != null)
				{
					WrapSqlException("execute database operation", sqlEx, treatInvalidDatabaseAsPermissionsError: false);
				}

				throw new DatabaseOperationException("Failed to execute database operation as an unknown error occurred while committing the transaction. See the inner exception for details.", cex, DatabaseOperationFailureReason.Unknown);
			}
			catch (System.Data.DataException dex)
			{
				var sqlEx = dex.InnerException as SqlException;
				if (sqlEx != null)
				{
					WrapSqlException("execute database operation", sqlEx, treatInvalidDatabaseAsPermissionsError: false);
				}

				throw new DatabaseOperationException("Failed to execute database operation as an unknown error occurred. See the inner exception for details.", dex, DatabaseOperationFailureReason.Unknown);
			}
		}

		/// <summary>
		/// Unwraps a <see cref="SqlException"/> from an <see cref="EntityException"/>.
		/// </summary>
		/// <param name="entityException">The entity exception to unwrap.</param>
		/// <returns>The inner <see cref="SqlException"/> or <b>null</b> if no inner <see cref="SqlException"/> exists.</returns>
		private static SqlException UnwrapEntityException(EntityException entityException)
		{
			AssertionHelper.NotNull(entityException, "entityException");

			// A SqlException directly inside the outer exception is taken first, so the loop below
			// runs only when the first layer is another EntityException.
			SqlException sqlEx = entityException.InnerException as SqlException;

			// Trace for EntityException, then EntityException, then SqlException: sqlEx starts
			// null and the inner EntityException is set, so the empty body runs. The step sets
			// sqlEx from that layer's inner exception, the loop stops, and the SqlException is
			// returned. If a layer of any other type breaks the chain, the result is null.
			for (EntityException innerEntityException = entityException.InnerException as EntityException;
			     sqlEx == null && innerEntityException != null;
		     	 sqlEx = innerEntityException.InnerException as SqlException, innerEntityException = innerEntityException.InnerException as EntityException)
			{
				// search until a SqlException is found
			}

			// A null result makes the callers skip WrapSqlException and throw their Unknown
			// exception instead.
			return sqlEx;
		}

		/// <summary>
		/// Wraps a SQL exception into a database operation exception.
		/// </summary>
		/// <param name="description">A description of the operation that failed.</param>
		/// <param name="sqlException">The SQL exception that occurred during the database operation.</param>
		/// <param name="treatInvalidDatabaseAsPermissionsError">If set to <see langword="true"/> then invalid database errors are reported as permissions errors since we need permissions to create the database.</param>
		/// <exception cref="DatabaseOperationException">
		/// Thrown if an error has occurred during query or update execution. The exception <see cref="DatabaseOperationException.FailureReason"/> reason will indicate why the operation could not be performed.
		/// </exception>
		private static void WrapSqlException(string description, SqlException sqlException, bool treatInvalidDatabaseAsPermissionsError)
		{
			AssertionHelper.NotNull(description, "description");
			AssertionHelper.NotNull(sqlException, "sqlException");

			// Only the first SqlError decides the reason; any later errors in the collection are
			// ignored. An empty collection yields null.
			SqlError sqlError = sqlException.Errors.OfType<SqlError>().FirstOrDefault();
			
			if (sqlError == null)
			{
				// With no SqlError to inspect, the number cannot be mapped, so the exception is
				// reported as Unknown.
				throw new DatabaseOperationException("Failed to " + description + " as an unknown SQL error has occurred. See the inner exception for details.", sqlException, DatabaseOperationFailureReason.Unknown);
			}

			// Each case throws, so there is no fall-through between blocks. Numbers that match no
			// case leave the switch and reach the final throw.
			switch (sqlError.Number)
			{
				// Negative numbers are matched like any other code; -1 and -2 are the values of
				// these two constants.
				case InvalidServerInstanceErrorCode:
				{
					throw new DatabaseOperationException("Failed to " + description + " as the server instance is not valid. See the inner exception for details.", sqlException, DatabaseOperationFailureReason.InvalidInstance);
				}
				case ConnectionTimeoutErrorCode:
				{
					throw new DatabaseOperationException("Failed to " + description + " as the connection to the database timed out. See the inner exception for details.", sqlException, DatabaseOperationFailureReason.OperationTimedOut);
				}
				case CouldNotOpenNamedPipeErrorCode:
				{
					throw new DatabaseOperationException("Failed to " + description + " as the connection to the server failed. See the inner exception for details.", sqlException, DatabaseOperationFailureReason.ConnectionFailed);
				}
				// Two different codes share the HandshakeFailed reason.
				case NetworkNameNoLongerAvailableErrorCode:
				case ConnectionForciblyClosedErrorCode:
				{
					throw new DatabaseOperationException("Failed to " + description + " as the connection handshake failed. See the inner exception for details.", sqlException, DatabaseOperationFailureReason.HandshakeFailed);
				}
				case CouldNotOpenConnectionErrorCode:
				{
					throw new DatabaseOperationException("Failed to " + description + " as the server is not reachable. See the inner exception for details.", sqlException, DatabaseOperationFailureReason.ServerNotReachable);
				}
				case HostDidNotRespondErrorCode:
				{
					throw new DatabaseOperationException("Failed to " + description + " as the server did not respond. See the inner exception for details.", sqlException, DatabaseOperationFailureReason.ServerDidNotRespond);
				}
				case ConnectionStringInvalidErrorCode:
				{
					throw new DatabaseOperationException("Failed to " + description + " as the server name is not valid. See the inner exception for details.", sqlException, DatabaseOperationFailureReason.InvalidServerName);
				}
				// Both refusal codes map to ConnectionRefused.
				case ConnectionRefusedErrorCode:
				case ConnectionActivelyRefusedErrorCode:
				{
					throw new DatabaseOperationException("Failed to " + description + " as the server actively refused the connection. See the inner exception for details.", sqlException, DatabaseOperationFailureReason.ConnectionRefused);
				}
				case LoginFailedErrorCode:
				{
					throw new DatabaseOperationException("Failed to " + description + " as the provided user credentials are invalid. See the inner exception for details.", sqlException, DatabaseOperationFailureReason.InvalidCredentials);
				}
				case CannotOpenDatabaseError:
				{
					// True is passed only by WrapDatabaseInitialization; the connection and query
					// wrappers pass false and get InvalidDatabase.
					if (treatInvalidDatabaseAsPermissionsError)
					{
						throw new DatabaseOperationException("Failed to " + description + " as there are insufficient permissions to create or access the database. See the inner exception for details.", sqlException, DatabaseOperationFailureReason.InvalidPermissions);
					}
					else
					{
						throw new DatabaseOperationException("Failed to " + description + " as the specified database name is invalid. See the inner exception for details.", sqlException, DatabaseOperationFailureReason.InvalidDatabase);
					}
				}
				case PermissionDeniedOnDatabaseErrorCode:
				case PermissionDeniedOnDatabaseObjectErrorCode:
				{
					throw new DatabaseOperationException("Failed to " + description + " as the provided user credentials do not have permissions to perform the operation. See the inner exception for details.", sqlException, DatabaseOperationFailureReason.InvalidPermissions);
				}
				// The conversion overflow reason, InvalidData, is also used for entity validation
				// failures in the query wrappers.
				case ConversionOverflowErrorCode:
				{
					throw new DatabaseOperationException("Failed to " + description + " as invalid data was provided. See the inner exception for details.", sqlException, DatabaseOperationFailureReason.InvalidData);
				}
				case UniqueKeyViolationErrorCode:
				{
					throw new DatabaseOperationException("Failed to " + description + " as a unique key constraint was violated. See the inner exception for details.", sqlException, DatabaseOperationFailureReason.UniqueKeyViolated);
				}
				case UniqueIndexViolationErrorCode:
				{
					throw new DatabaseOperationException("Failed to " + description + " as a unique index constraint was violated. See the inner exception for details.", sqlException, DatabaseOperationFailureReason.UniqueKeyViolated);
				}
				case InvalidColumnNameErrorCode:
				{
					throw new DatabaseOperationException("Failed to " + description + " as the table schema is not valid. See the inner exception for details.", sqlException, DatabaseOperationFailureReason.InvalidTableSchema);
				}
				case InvalidObjectNameErrorCode:
				{
					throw new DatabaseOperationException("Failed to " + description + " as the database schema is not valid. See the inner exception for details.", sqlException, DatabaseOperationFailureReason.InvalidDatabaseSchema);
				}
				case PasswordExpired:
				{
					// This is the only message that adds operator guidance; the reason lets
					// callers react without parsing the text.
					throw new DatabaseOperationException("Failed to " + description + " as the login user password has expired. Please check the password policy for the account used to connect to the database or update the password and restart the service.", sqlException, DatabaseOperationFailureReason.PasswordExpired);
				}
			}

			// Reached for any SqlError number not listed above, for example a deadlock or syntax
			// error number. Ending with a throw ensures the method never returns normally, which
			// every caller relies on.
			throw new DatabaseOperationException("Failed to " + description + " as an unknown SQL error occurred. See the inner exception for details.", sqlException, DatabaseOperationFailureReason.Unknown);
		}
	}
}
