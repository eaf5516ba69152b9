using System;

namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
	/// <summary>
	/// Thrown when a conference cannot be initialized; the inner exception keeps the underlying
	/// cause.
	/// </summary>
	internal sealed class ConferenceInitializationException : UcmaConnectorException
	{
		#region Constructors

		/// <summary>
		/// Creates a new <see cref="CaldaVex.Core.Ucma.Conversations.Multiparty.ConferenceInitializationException"/>.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="innerException">The exception that is the cause of the current exception. If the <paramref name="innerException"/> parameter is not a null reference, the current exception is raised in a <see langword="catch"/> block that handles the inner exception.</param>
		public ConferenceInitializationException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		#endregion
	}
}
