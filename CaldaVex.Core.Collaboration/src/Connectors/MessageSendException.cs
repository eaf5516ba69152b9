using System;
using System.Runtime.Serialization;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors {

	/// <summary>
	/// 	Represents an error from attempting to send a message to a specified destination.
	/// </summary>
	[Serializable]
	// ReSharper disable once RedundantExtendsListEntry
	public sealed class MessageSendException : ConnectorException {
		/// <summary>
		/// 	Initializes a new instance of the <see cref="MessageSendException" /> class.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="failureReason">The operation failure reason.</param>
		public MessageSendException(string message, MessageSendFailureReason failureReason)
			: this (message, null, failureReason) { }

		/// <summary>
		/// 	Initializes a new instance of the <see cref="MessageSendException" /> class.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="innerException">The inner exception.</param>
		/// <param name="failureReason">The operation failure reason.</param>
		public MessageSendException(string message, Exception innerException, MessageSendFailureReason failureReason)
			: base (message, innerException) {
			// The reason is set first and then mirrored into Data under "FailureReason". Data.Add
			// would throw if the key already existed.
			FailureReason = failureReason;

			// ReSharper disable VirtualMemberCallInContructor
			Data.Add("FailureReason", failureReason);
		}

		/// <summary>
		/// 	Initializes a new instance of the <see cref="MessageSendException" /> class with serialized data.
		/// </summary>
		/// <param name="info">The serialization info.</param>
		/// <param name="context">The serialization context.</param>
		private MessageSendException(SerializationInfo info, StreamingContext context)
			: base (info, context) {
			FailureReason = (MessageSendFailureReason)info.GetValue("FailureReason", typeof(MessageSendFailureReason));
		}

		/// <summary>
		/// Also written to serialization info by GetObjectData.
		/// </summary>
		public MessageSendFailureReason FailureReason { get; }

		/// <summary>
		///     Populates a <see cref="SerializationInfo"/> with the data needed to serialize the target object.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param>
		/// <param name="context">The destination (see <see cref="StreamingContext"/>) for this serialization.</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			// The base state is written first. Then the reason is written under the same key that
			// Data uses.
			base.GetObjectData(info, context);

			AssertionHelper.NotNull(info, nameof(info));
			info.AddValue("FailureReason", FailureReason);
		}
	}
}
