using System;
using System.Runtime.Serialization;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Runtime
{
	/// <summary>
	/// Carries a FailureReason so callers can react to specific startup failures without parsing
	/// the message.
	/// </summary>
	[Serializable]
	public sealed class PlatformInitializationException : Exception
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the PlatformInitializationException class.
		/// </summary>
		/// <param name="message">The exception message.</param>
		/// <param name="innerException">The inner exception.</param>
		public PlatformInitializationException(string message, Exception innerException)
			: this(message, innerException, PlatformInitializationFailureReason.Other)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PlatformInitializationException"/> class with the
		/// specified message, inner exception and failure reason.
		/// </summary>
		/// <param name="message">The exception message.</param>
		/// <param name="innerException">The inner exception.</param>
		/// <param name="failureReason">The platform initialization failure reason.</param>
		public PlatformInitializationException(string message, Exception innerException, PlatformInitializationFailureReason failureReason)
			: base(message, innerException)
		{
			FailureReason = failureReason;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the platform initialization failure reason.
		/// </summary>
		public PlatformInitializationFailureReason FailureReason { get; }

		#endregion

		#region Overrides

		/// <inheritdoc />
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Base passes down to parent chain of GetObjectData
			base.GetObjectData(info, context);

			AssertionHelper.NotNull(info, nameof(info));
			// Stored under "FailureReason". No deserialization constructor is shown to read this
			// value back.
			info.AddValue("FailureReason", FailureReason);
		}

		#endregion
	}
}
