using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.ManagementTool.Model
{
	/// <summary>
	/// Defines the exception that is thrown when invalid configuration file is encountered.
	/// </summary>
	[Serializable]
	internal sealed class InitializationException : ManagementToolException
	{
		/// <summary>
		/// Initialises a new instance of the <see cref="InitializationException"/> class.
		/// </summary>
		/// <param name="message">
		/// The error message that explains the reason for the exception.
		/// </param>
		/// <param name="innerException">
		/// The exception that is the cause of the current exception, or a <see langword="null"/> reference if no inner
		/// exception is specified.
		/// </param>
		public InitializationException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Initialises a new instance of the <see cref="InitializationException"/> class with serialized data.
		/// </summary>
		/// <param name="info">
		/// The serialization info.
		/// </param>
		/// <param name="context">
		/// The serialization context.
		/// </param>
		private InitializationException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
