/*
 * Serializable timeout exception with no fields of its own. The private constructor only forwards
 * serialization data to the base.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Signaling {
  using System;
  using System.Runtime.Serialization;
  using Common.Runtime;

  [Serializable]
  public sealed class WrappedOperationTimeoutException : WrappedRealTimeException {
    #region Constructors

    public WrappedOperationTimeoutException(string message, Exception innerException) : base(message, innerException) {}

    private WrappedOperationTimeoutException(SerializationInfo info, StreamingContext context) : base(info, context) {}

    #endregion
  }
}
