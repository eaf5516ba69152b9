/*
 * Serializable base exception for SIP-level failures, kept apart from the real-time exception
 * hierarchy; it only forwards to Exception.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Signaling {
  using System;
  using System.Runtime.Serialization;

  [Serializable]
  public class WrappedSipException : Exception {
    #region Constructor

    public WrappedSipException(string message, Exception innerException) : base(message, innerException) {}

    protected WrappedSipException(SerializationInfo info, StreamingContext context) : base(info, context) {}

    #endregion
  }
}
