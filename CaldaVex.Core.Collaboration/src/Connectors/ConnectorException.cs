using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.Collaboration.Connectors {

	/// <summary>
	/// 	Represents an error raised by a connector operation.
	/// </summary>
	[Serializable]
	public abstract class ConnectorException : Exception {
		/// <summary>
		/// 	Initializes a new instance of the <see cref="ConnectorException" /> class.
		/// </summary>
		protected ConnectorException() { }
		/// <summary>
		///     Initializes a new instance of the <see cref="ConnectorException" /> class.
		/// </summary>
		/// <param name="message">A <see cref="String" /> that describes the error.</param>
		protected ConnectorException(string message) : base(message) { }

		/// <summary>
		///     Initializes a new instance of the <see cref="ConnectorException" /> class.
		/// </summary>
		/// <param name="message">A <see cref="String" /> that describes the error.</param>
		/// <param name="innerException">The exception that is the cause of the current exception</param>
		protected ConnectorException(string message, Exception innerException) : base(message, innerException) { }

		/// <summary>
		///     Initializes a new instance of the <see cref="ConnectorException" /> class with serialized data.
		/// </summary>
		/// <param name="info">The serialization info.</param>
		/// <param name="context">The serialization context.</param>
		protected ConnectorException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}
}
