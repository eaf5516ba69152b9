/*
 * Base exception for failure responses that carries an optional diagnostic header and optional SIP
 * response data, which subclasses extend. Both values are put in Data only when present, but both
 * are always serialized, whether null or not.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Signaling {
  using System;
  using System.Runtime.Serialization;
  using Common.Runtime;

  [Serializable]
  public class WrappedFailureResponseException : WrappedRealTimeException {
    #region Constructors

    public WrappedFailureResponseException(string message, Exception innerException, WrappedDiagnosticHeader diagnosticInformation, WrappedSipResponseData sipResponseData) : base(message, innerException) {
      DiagnosticInformation = diagnosticInformation;
      SipResponseData = sipResponseData;

      // Null values are skipped, so code reading Data must expect either key to be absent.
      if (DiagnosticInformation != null)
        Data.Add("DiagnosticInformation", DiagnosticInformation);

      if (SipResponseData != null)
        Data.Add("SipResponseData", SipResponseData);
    }

    protected WrappedFailureResponseException(SerializationInfo info, StreamingContext context) : base(info, context) {
      // Reads both keys unconditionally. This works because GetObjectData always writes them, even
      // when they are null.
      DiagnosticInformation = (WrappedDiagnosticHeader)info.GetValue("DiagnosticInformation", typeof(WrappedDiagnosticHeader));
      SipResponseData = (WrappedSipResponseData)info.GetValue("SipResponseData", typeof(WrappedSipResponseData));
    }

    #endregion

    #region Properties

    public WrappedDiagnosticHeader DiagnosticInformation { get; }

    public WrappedSipResponseData SipResponseData { get; }

    #endregion

    #region Methods

    public override void GetObjectData(SerializationInfo info, StreamingContext context) {
      base.GetObjectData(info, context);

      AssertionHelper.NotNull(info, "info");

      info.AddValue("DiagnosticInformation", DiagnosticInformation);
      info.AddValue("SipResponseData", SipResponseData);
    }

    #endregion
  }
}
