using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.Collaboration.Connectors {
	/// <summary>
	/// Represents the action taken to modify an incoming chat.
	/// </summary>
	public sealed class IncomingChatStateChangedEventArgs : EventArgs {

		/// <summary>
		/// Initializes a new instance of the <see cref="IncomingChatStateChangedEventArgs"/> class.
		/// </summary>
		/// <param name="requesterId">The requester identifier.</param>
		/// <param name="metadata">The configuration metadata.</param>
		/// <param name="requestId">The request identifier.</param>
		/// <param name="newChatState">New state of the chat.</param>
		/// <param name="changeReason">Reason for our chat state change</param>
		public IncomingChatStateChangedEventArgs(string requesterId, IEnumerable<IIncomingChatMetadata> metadata, IRequestId requestId, IncomingChatState newChatState, IncomingChatStateChangeReason changeReason) {
			// Only the requester ID and the metadata are checked for null. The request ID may be
			// null, and the enum arguments are stored without a check.
			AssertionHelper.NotNull(requesterId, nameof(requesterId));
			AssertionHelper.NotNull(metadata, nameof(metadata));

			RequesterId = requesterId;
			// The sequence is stored as given and is not copied. A lazy sequence will be evaluated
			// again each time a handler enumerates it.
			Metadata = metadata;
			// This may be null, because the constructor does not check it.
			Request = requestId;
			NewChatState = newChatState;
			ChangeReason = changeReason;
		}

		/// <summary>
		/// Gets the reason we are changing our chat state.
		/// </summary>
		public IncomingChatStateChangeReason ChangeReason { get; }

		/// <summary>
		/// Gets the new chat state.
		/// </summary>
		public IncomingChatState NewChatState { get; }

		/// <summary>
		/// Gets the requester identifier.
		/// </summary>
		public string RequesterId { get; }

		/// <summary>
		/// Gets the configuration metadata.
		/// </summary>
		/// <value>The metadata.</value>
		public IEnumerable<IIncomingChatMetadata> Metadata { get; }

		/// <summary>
		/// Gets the request identifier.
		/// </summary>
		public IRequestId Request { get; }
	}
}
