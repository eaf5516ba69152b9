using System;
using System.Runtime.Serialization;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors {

	/// <summary>
	/// 	Represents an exception caused by an Internet connection problem.
	/// </summary>
	[Serializable]
	public sealed class ConnectionException : ConnectorException {
		/// <summary>
		///     Initializes a new instance of the <see cref="ConnectionException"/> class.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="failureReason">The operation failure reason.</param>
		public ConnectionException(string message, ConnectionFailureReason failureReason)
			: this (message, null, failureReason) { }

		/// <summary>
		///     Initializes a new instance of the <see cref="ConnectionException"/> class.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="innerException">The inner exception.</param>
		/// <param name="failureReason">The operation failure reason.</param>
		public ConnectionException(string message, Exception innerException, ConnectionFailureReason failureReason)
			: base (message, innerException) {
			// The reason is stored and then mirrored into Data under "FailureReason".
			FailureReason = failureReason;

			// ReSharper disable VirtualMemberCallInContructor
			Data.Add("FailureReason", failureReason);
		}

		/// <summary>
		///     Initializes a new instance of the <see cref="ConnectionException"/> class with serialized data.
		/// </summary>
		/// <param name="info">The serialization info.</param>
		/// <param name="context">The serialization context.</param>
		private ConnectionException(SerializationInfo info, StreamingContext context)
			: base (info, context) {
			FailureReason = (ConnectionFailureReason)info.GetValue("FailureReason", typeof(ConnectionFailureReason));
		}

		/// <summary>
		/// Also written to serialization info by GetObjectData.
		/// </summary>
		public ConnectionFailureReason FailureReason { get; }

		/// <summary>
		///     Populates a <see cref="SerializationInfo"/> with the data needed to serialize the target object.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param>
		/// <param name="context">The destination (see <see cref="StreamingContext"/>) for this serialization.</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			base.GetObjectData(info, context);

			AssertionHelper.NotNull(info, nameof(info));
			// This key matches the Data key.
			info.AddValue("FailureReason", FailureReason);
		}
	}
}
