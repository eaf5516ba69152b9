using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Identity;
using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.Host.Data.Identity
{
  /// <summary>
  /// Represents an error that can occur when resolving an identity.
  /// </summary>
  [Serializable]
  public sealed class IdentityResolutionException
      : Exception
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="IdentityResolutionException"/> class.
    /// </summary>
    /// <param name="message">The message that describes the error.</param>
    /// <param name="innerException">The inner exception.</param>
    /// <param name="failureReason">The failure reason.</param>
    public IdentityResolutionException(string message, Exception innerException, IdentityResolutionFailureReason failureReason)
        : base(message, innerException)
    {
      // The reason is kept as a property for callers that catch this exception by type.
      this.FailureReason = failureReason;

      // The reason is also copied into Data, so generic exception logging picks it up.
      this.Data.Add("FailureReason", failureReason);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="IdentityResolutionException"/> class with serialized data.
    /// </summary>
    /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo" /> that holds the serialized object data about the exception being thrown.</param>
    /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext" /> that contains contextual information about the source or destination.</param>
    private IdentityResolutionException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
      this.FailureReason = (IdentityResolutionFailureReason)info.GetValue("FailureReason", typeof(IdentityResolutionFailureReason));
    }

    /// <summary>
    /// Gets the failure reason.
    /// </summary>
    /// <value>The failure reason.</value>
    public IdentityResolutionFailureReason FailureReason { get; }

    /// <summary>
    /// When overridden in a derived class, sets the <see cref="T:System.Runtime.Serialization.SerializationInfo" /> with information
    /// about the exception.
    /// </summary>
    /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo" /> that holds the serialized object data about the exception being thrown.</param>
    /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext" /> that contains contextual information about the source or destination.</param>
    /// <exception cref="T:System.ArgumentNullException">The <paramref name="info" /> parameter is a null reference (Nothing in Visual Basic). </exception>
    /// <exception cref="T:System.Security.SecurityException">The caller does not have the required permission. </exception>
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      base.GetObjectData(info, context);

      AssertionHelper.NotNull(info, "info");
      // Adds the reason to the serialized exception data under the same key name.
      info.AddValue("FailureReason", this.FailureReason);
    }
  }
}
