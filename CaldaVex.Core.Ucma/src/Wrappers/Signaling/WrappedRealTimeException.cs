/*
 * Serializable base exception for the real-time failure types here; it only forwards the message,
 * inner exception and serialization data to Exception.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Signaling {
  using System;
  using System.Runtime.Serialization;

  [Serializable]
  public class WrappedRealTimeException : Exception {
    #region Constructor

    public WrappedRealTimeException(string message, Exception innerException) : base(message, innerException) {}

    protected WrappedRealTimeException(SerializationInfo info, StreamingContext context) : base(info, context) {}

    #endregion
  }
}
