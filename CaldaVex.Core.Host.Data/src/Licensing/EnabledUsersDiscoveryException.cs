using CaldaVex.Core.Common.Runtime;
using System;

namespace CaldaVex.Core.Host.Data.Licensing
{
  /// <summary>
  /// Represents an error that can occur when trying to discover whether any users are already enabled.
  /// </summary>
  [Serializable]
  public sealed class EnabledUsersDiscoveryException : Exception
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="EnabledUsersDiscoveryException"/> class.
    /// </summary>
    /// <param name="message">The message that describes the error.</param>
    /// <param name="innerException">The inner exception.</param>
    public EnabledUsersDiscoveryException(string message, Exception innerException)
      : base(message, innerException)
    {
    }
  }
}
