using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.ManagementTool.Model
{
	/// <summary>
	/// Defines the exception that is thrown when a management operation fails.
	/// </summary>
	[Serializable]
	internal sealed class ManagementOperationException : ManagementToolException
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ManagementOperationException"/> class.
		/// </summary>
		/// <param name="message">
		/// The error message that explains the reason for the exception.
		/// </param>
		public ManagementOperationException (string message) : base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ManagementOperationException"/> class.
		/// </summary>
		/// <param name="message">
		/// The error message that explains the reason for the exception.
		/// </param>
		/// <param name="innerException">
		/// The exception that is the cause of the current exception, or a <see langword="null"/> reference if no inner
		/// exception is specified.
		/// </param>
		public ManagementOperationException (string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ManagementOperationException"/> class with serialized data.
		/// </summary>
		/// <param name="info">
		/// The serialization info.
		/// </param>
		/// <param name="context">
		/// The serialization context.
		/// </param>
		private ManagementOperationException (SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		#endregion Constructors
	}
}
