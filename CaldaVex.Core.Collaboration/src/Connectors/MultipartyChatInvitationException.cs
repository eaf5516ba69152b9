/*
 * Connector exception that carries only a message and an inner exception, with no failure reason.
 * Its private constructor lets ConnectorException restore the standard fields on deserialization.
 */
using System;
using System.Runtime.Serialization;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors {
	[Serializable]
	// ReSharper disable once RedundantExtendsListEntry
	public sealed class MultipartyChatInvitationException : ConnectorException {
		public MultipartyChatInvitationException(string message, Exception innerException)
			: base(message, innerException) { }

		private MultipartyChatInvitationException(SerializationInfo info, StreamingContext context)
			: base(info, context) { }
	}
}
