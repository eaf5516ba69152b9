/*
 * Serializable TLS exception under the SIP exception base, adding no data; the private constructor
 * exists for deserialization.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Signaling {
  using System;
  using System.Runtime.Serialization;

  [Serializable]
  public sealed class WrappedTlsException : WrappedSipException {
    #region Constructor

    public WrappedTlsException(string message, Exception innerException) : base(message, innerException) {}

    private WrappedTlsException(SerializationInfo info, StreamingContext context) : base(info, context) {}

    #endregion
  }
}
