/*
 * Unsealed root of the wrapped real-time exceptions; it adds nothing beyond message and inner
 * exception.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Signaling {
  using System;

  [Serializable]
  public class WrappedRealTimeException : Exception {
    #region Constructor

    public WrappedRealTimeException(string message, Exception innerException) : base(message, innerException) {}

    #endregion
  }
}
