/*
 * Carries a registration failure response together with the deregistration reason. The base class
 * keeps the diagnostic header and the SIP data, and this class adds the reason. The reason is
 * written and read under the same "DeregisterReason" key, so it survives a serialization round
 * trip.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Signaling {
  using System;
  using System.Runtime.Serialization;
  using Common.Runtime;

  [Serializable]
  public sealed class WrappedRegisterException : WrappedFailureResponseException {
    #region Constructor

    /// <summary>
    /// The deregistration reason is kept in both the property and Data. The key must not clash with
    /// base keys.
    /// </summary>
    public WrappedRegisterException(string message, Exception innerException, WrappedDiagnosticHeader diagnosticHeader, WrappedSipResponseData sipResponseData, WrappedRegistrationTransitionReason deregisterReason)
      : base(message, innerException, diagnosticHeader, sipResponseData) {
      DeregisterReason = deregisterReason;
      Data.Add("DeregisterReason", deregisterReason);
    }

    private WrappedRegisterException(SerializationInfo info, StreamingContext context)
      : base(info, context) {
      // The base constructor has already restored the header and the SIP data. GetValue throws
      // SerializationException if "DeregisterReason" is missing from the stream.
      DeregisterReason = (WrappedRegistrationTransitionReason)info.GetValue("DeregisterReason", typeof(WrappedRegistrationTransitionReason));
    }

    #endregion

    #region Properties

    public WrappedRegistrationTransitionReason DeregisterReason { get; }

    #endregion

    #region Methods

    public override void GetObjectData(SerializationInfo info, StreamingContext context) {
      base.GetObjectData(info, context);

      AssertionHelper.NotNull(info, "info");

      info.AddValue("DeregisterReason", DeregisterReason);
    }

    #endregion
  }
}
