/*
 * Serializable connection failure exception with no fields of its own. The private serialization
 * constructor only forwards to the base, so the exception can be rebuilt after deserialization.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Signaling {
  using System;
  using System.Runtime.Serialization;
  using Common.Runtime;

  [Serializable]
  public sealed class WrappedConnectionFailureException : WrappedRealTimeException {
    #region Constructors

    public WrappedConnectionFailureException(string message, Exception innerException) : base(message, innerException) {}

    private WrappedConnectionFailureException(SerializationInfo info, StreamingContext context) : base(info, context) {}

    #endregion
  }
}
