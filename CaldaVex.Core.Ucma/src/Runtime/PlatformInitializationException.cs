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

		/// <summary>
		/// Initializes a new instance of the <see cref="PlatformInitializationException"/> class with serialized data.
		/// </summary>
		/// <param name="info">The serialization info.</param>
		/// <param name="context">The serialization context.</param>
		private PlatformInitializationException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			FailureReason = (PlatformInitializationFailureReason)info.GetValue("FailureReason", typeof(PlatformInitializationFailureReason));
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
			// Stored under "FailureReason", where the deserialization constructor reads it back.
			info.AddValue("FailureReason", FailureReason);
		}

		#endregion
	}
}
