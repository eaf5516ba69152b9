using System;
using System.Runtime.Serialization;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors {

	/// <summary>
	/// Both constructors end in the full constructor, which stores the reason in the property and
	/// in Data.
	/// </summary>
	[Serializable]
	// ReSharper disable once RedundantExtendsListEntry
	public sealed class GetChatHistoryException : ConnectorException {
		/// <summary>
		///     Initializes a new instance of the <see cref="GetChatHistoryException"/> class.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="failureReason">The operation failure reason.</param>
		public GetChatHistoryException(string message, GetChatHistoryFailureReason failureReason)
			: this (message, null, failureReason) { }

		/// <summary>
		///     Initializes a new instance of the <see cref="GetChatHistoryException"/> class.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="innerException">The inner exception.</param>
		/// <param name="failureReason">The operation failure reason.</param>
		public GetChatHistoryException(string message, Exception innerException, GetChatHistoryFailureReason failureReason)
			: base (message, innerException) {
			// The reason is set before Data.Add, so the value is ready when the Data entry is
			// written.
			FailureReason = failureReason;

			// ReSharper disable VirtualMemberCallInContructor
			Data.Add("FailureReason", failureReason);
		}

		/// <summary>
		///     Initializes a new instance of the <see cref="GetChatHistoryException"/> class with serialized data.
		/// </summary>
		/// <param name="info">The serialization info.</param>
		/// <param name="context">The serialization context.</param>
		private GetChatHistoryException(SerializationInfo info, StreamingContext context)
			: base (info, context) {
			FailureReason = (GetChatHistoryFailureReason)info.GetValue("FailureReason", typeof(GetChatHistoryFailureReason));
		}

		/// <summary>
		/// Written out again by GetObjectData under "FailureReason".
		/// </summary>
		public GetChatHistoryFailureReason FailureReason { get; }

		/// <summary>
		///     Populates a <see cref="SerializationInfo"/> with the data needed to serialize the target object.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param>
		/// <param name="context">The destination (see <see cref="StreamingContext"/>) for this serialization.</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			base.GetObjectData(info, context);

			AssertionHelper.NotNull(info, nameof(info));
			// This key matches the Data key. The base state is written before it.
			info.AddValue("FailureReason", FailureReason);
		}
	}
}
