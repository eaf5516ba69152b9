using CaldaVex.Core.Common.Runtime;
using System;

namespace CaldaVex.Core.Host.Data.Licensing
{
  /// <summary>
  /// Represents an error that can occur when trying to initialize a license token handler factory.
  /// </summary>
  [Serializable]
  public sealed class LicenseTokenHandlerFactoryInitializationException : Exception
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="LicenseTokenHandlerFactoryInitializationException"/> class.
    /// </summary>
    /// <param name="message">The message that describes the error.</param>
    /// <param name="innerException">The inner exception.</param>
    public LicenseTokenHandlerFactoryInitializationException(string message, Exception innerException) : base(message, innerException)
    {
    }
  }
}
