/*
 * Serializable publish or subscribe failure that adds a fault code string to the header and
 * response data kept by its base class.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Signaling {
  using System;
  using System.Runtime.Serialization;
  using Common.Runtime;

  [Serializable]
  public sealed class WrappedPublishSubscribeException : WrappedFailureResponseException {
    #region Constructor

    public WrappedPublishSubscribeException(string message, Exception innerException, WrappedDiagnosticHeader diagnosticInformation, WrappedSipResponseData sipResponseData, string faultCode)
      : base(message, innerException, diagnosticInformation, sipResponseData) {
      FaultCode = faultCode;
      // The fault code is mirrored into Data under the same key name used for serialization.
      Data.Add("FaultCode", faultCode);
    }

    private WrappedPublishSubscribeException(SerializationInfo info, StreamingContext context)
      : base(info, context) {
      // Reads the key written by GetObjectData; the base constructor has already restored the
      // header and response data.
      FaultCode = info.GetString("FaultCode");
    }

    #endregion

    #region Properties

    public string FaultCode { get; }

    #endregion

    #region Methods

    public override void GetObjectData(SerializationInfo info, StreamingContext context) {
      base.GetObjectData(info, context);

      AssertionHelper.NotNull(info, "info");

      info.AddValue("FaultCode", FaultCode);
    }

    #endregion
  }
}
