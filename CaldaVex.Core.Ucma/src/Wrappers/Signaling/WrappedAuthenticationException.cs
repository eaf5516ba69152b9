/*
 * Serializable authentication failure that adds a failure reason to the diagnostic header and SIP
 * response data kept by its base class.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Signaling {
  using System;
  using System.Runtime.Serialization;
  using Common.Runtime;

  [Serializable]
  public sealed class WrappedAuthenticationException : WrappedFailureResponseException {
    #region Constructor

    public WrappedAuthenticationException(string message, Exception innerException, WrappedDiagnosticHeader diagnosticHeader, WrappedSipResponseData sipResponseData, WrappedAuthenticationFailureReason failureReason)
      : base(message, innerException, diagnosticHeader, sipResponseData) {
      FailureReason = failureReason;
      // The reason is also put in Data under "FailureReason", the same key that GetObjectData
      // writes and the serialization constructor reads.
      Data.Add("FailureReason", failureReason);
    }

    private WrappedAuthenticationException(SerializationInfo info, StreamingContext context)
      : base(info, context) {
      FailureReason = (WrappedAuthenticationFailureReason)info.GetValue("FailureReason", typeof(WrappedAuthenticationFailureReason));
    }

    #endregion

    #region Properties

    public WrappedAuthenticationFailureReason FailureReason { get; }

    #endregion

    #region Methods

    public override void GetObjectData(SerializationInfo info, StreamingContext context) {
      // The base call writes the header and response data first; this override then adds only the
      // reason.
      base.GetObjectData(info, context);

      AssertionHelper.NotNull(info, "info");

      info.AddValue("FailureReason", FailureReason);
    }

    #endregion
  }
}
