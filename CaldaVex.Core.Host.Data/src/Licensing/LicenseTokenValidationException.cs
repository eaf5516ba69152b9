using CaldaVex.Core.Common.Runtime;
using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.Host.Data.Licensing
{
  /// <summary>
  /// Represents an error that can occur when validating a license.
  /// </summary>
  [Serializable]
  public sealed class LicenseTokenValidationException : Exception
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="LicenseTokenValidationException"/> class.
    /// </summary>
    /// <param name="message">The message that describes the error.</param>
    /// <param name="innerException">The inner exception.</param>
    /// <param name="failureReason">The license token validation failure reason.</param>
    public LicenseTokenValidationException(string message, Exception innerException, LicenseTokenValidationFailureReason failureReason)
      : base(message, innerException)
    {
      // The reason is kept both as a property and in Data, so log output that dumps Data shows it
      // too.
      this.FailureReason = failureReason;

      this.Data.Add("FailureReason", failureReason);
    }

    /// <summary>
    /// Gets the failure reason.
    /// </summary>
    /// <value>The failure reason.</value>
    public LicenseTokenValidationFailureReason FailureReason { get; }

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
      // Writes the reason into the serialized data under the same key used in Data.
      info.AddValue("FailureReason", this.FailureReason);
    }
  }
}
