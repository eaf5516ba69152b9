/*
 * SIP exception for TLS errors; it adds nothing to its base beyond message and inner exception.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Signaling {
  using System;

  [Serializable]
  public sealed class WrappedTlsException : WrappedSipException {
    #region Constructor

    public WrappedTlsException(string message, Exception innerException) : base(message, innerException) {}

    #endregion
  }
}
