/*
 * Lists why a database operation failed, from reaching the server through login, schema checks and
 * data conflicts to timeouts; Unknown is 0 and the default.
 */
namespace CaldaVex.Core.Host.Data.Database
{
  public enum DatabaseOperationFailureReason
  {
	  Unknown,

	  OperationAlreadyInProgress,

	  ServerNotReachable,

	  ServerDidNotRespond,

	  ConnectionRefused,

	  ConnectionFailed,

	  HandshakeFailed,

	  InvalidInstance,

	  InvalidServerName,

	  InvalidDatabase,

	  InvalidCredentials,

	  InvalidPermissions,

	  InvalidDatabaseSchema,

	  InvalidTableSchema,

	  PasswordExpired,

	  ConcurrentUpdate,

	  UniqueKeyViolated,

	  InvalidData,

		OperationTimedOut,
  }
}
