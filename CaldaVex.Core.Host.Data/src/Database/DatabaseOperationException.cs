using System;
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;
using System.Runtime.Serialization;
using System.Security.Permissions;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Host.Data.Database
{
	/// <summary>
	/// Represents an exception thrown from the <see cref="DatabaseExceptionHelper"/> class.
	/// </summary>
	[Serializable()]
	public sealed class DatabaseOperationException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DatabaseOperationException"/> class.
		/// </summary>
		/// <param name="message">The exception message.</param>
		/// <param name="innerException">The exception that caused the current exception.</param>
		/// <param name="failureReason">The reason the database operation failed.</param>
		public DatabaseOperationException(string message, Exception innerException, DatabaseOperationFailureReason failureReason) : base(message, innerException)
		{
			// The reason is also stored in Data, so it can still be read through the generic
			// Exception.Data dictionary when the exception is handled as a plain Exception.
			this.FailureReason = failureReason;
			this.Data.Add("FailureReason", failureReason);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DatabaseOperationException"/> class with serialized data.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo" /> that holds the serialized object data about the exception being thrown.</param>
		/// <param name="context">The <see cref="StreamingContext" /> that contains contextual information about the source or destination.</param>
		private DatabaseOperationException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			this.FailureReason = (DatabaseOperationFailureReason)info.GetValue("FailureReason", typeof(DatabaseOperationFailureReason));
		}

		/// <summary>
		/// Gets the reason the database operation failed.
		/// </summary>
		public DatabaseOperationFailureReason FailureReason { get; }

		/// <summary>
		/// When overridden in a derived class, sets the <see cref="SerializationInfo" />
		/// with information about the exception.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo" /> that holds the serialized object data about the exception being thrown.</param>
		/// <param name="context">The <see cref="StreamingContext" /> that contains contextual information about the source or destination.</param>
		/// <exception cref="ArgumentNullException">The <paramref name="info" /> parameter is a null reference (<see langword="Nothing" /> in Visual Basic). </exception>
		/// <exception cref="System.Security.Permissions.SecurityPermission">
		/// The immediate caller does not have infrastructure permission. Associated enumeration: <see cref="SecurityPermissionFlag.SerializationFormatter" />.
		/// </exception>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The base call runs first, and it already rejects a null info; the check after it is
			// kept for consistency with the other methods.
			base.GetObjectData(info, context);

			AssertionHelper.NotNull(info, "info");
			// The value is written under the same key as in Data, and the deserialization
			// constructor reads it back, so the property is restored when the exception is
			// deserialized.
			info.AddValue("FailureReason", this.FailureReason);
		}
	}
}
