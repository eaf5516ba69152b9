/*
 * Serializable failed-request exception with no fields of its own. The private constructor only
 * forwards serialization data to the base.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Signaling {
  using System;
  using System.Runtime.Serialization;
  using Common.Runtime;

  [Serializable]
  public sealed class WrappedFailureRequestException : WrappedRealTimeException {
    #region Constructors

    public WrappedFailureRequestException(string message, Exception innerException) : base(message, innerException) {}

    private WrappedFailureRequestException(SerializationInfo info, StreamingContext context) : base(info, context) {}

    #endregion
  }
}
