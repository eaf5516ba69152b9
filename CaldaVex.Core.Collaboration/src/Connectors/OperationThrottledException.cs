using System;
using System.Runtime.Serialization;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Collaboration.Connectors.Throttling;

namespace CaldaVex.Core.Collaboration.Connectors {

	/// <summary>
	/// GetObjectData writes FailureReason out, and the serialization constructor reads it back
	/// under the same key.
	/// </summary>
	[Serializable]
	// ReSharper disable once RedundantExtendsListEntry
	public sealed class OperationThrottledException : ConnectorException {
		/// <summary>
		///     Initializes a new instance of the <see cref="OperationThrottledException"/> class.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="throttleReason">The operation failure reason.</param>
		public OperationThrottledException(string message, ThrottleReason throttleReason)
			: this (message, null, throttleReason) { }

		/// <summary>
		///     Initializes a new instance of the <see cref="OperationThrottledException"/> class.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="innerException">The inner exception.</param>
		/// <param name="throttleReason">The operation failure reason.</param>
		public OperationThrottledException(string message, Exception innerException, ThrottleReason throttleReason)
			: base (message, innerException) {
			// The reason is set before Data.Add so that the getter already returns it. Data.Add
			// throws on a duplicate key, so "FailureReason" is added only once.
			FailureReason = throttleReason;

			// ReSharper disable VirtualMemberCallInContructor
			Data.Add("FailureReason", FailureReason);
		}

		/// <summary>
		///     Initializes a new instance of the <see cref="OperationThrottledException"/> class with serialized data.
		/// </summary>
		/// <param name="info">The serialization info.</param>
		/// <param name="context">The serialization context.</param>
		private OperationThrottledException(SerializationInfo info, StreamingContext context)
			: base (info, context) {
			FailureReason = (ThrottleReason)info.GetValue("FailureReason", typeof(ThrottleReason));
		}

		/// <summary>
		/// This is also copied into Exception.Data under "FailureReason", so it still appears where
		/// only the Data dictionary is logged.
		/// </summary>
		public ThrottleReason FailureReason { get; }

		/// <summary>
		///     Populates a <see cref="SerializationInfo"/> with the data needed to serialize the target object.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param>
		/// <param name="context">The destination (see <see cref="StreamingContext"/>) for this serialization.</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			// The base exception state is written first, and then the failure reason is added
			// under its own key.
			base.GetObjectData(info, context);

			AssertionHelper.NotNull(info, nameof(info));
			// The key matches the one used in Data. A reader of the stream must use this same
			// name.
			info.AddValue("FailureReason", FailureReason);
		}
	}
}
