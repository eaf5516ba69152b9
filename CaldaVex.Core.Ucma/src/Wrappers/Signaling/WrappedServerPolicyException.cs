/*
 * Adds three warning values to a failure response. The constructor stores them in properties and
 * in Data. GetObjectData writes them by name, and the private constructor reads them back by name.
 * The read order differs from the write order without harm, but the names must agree in all three
 * places.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Signaling {
  using System;
  using System.Runtime.Serialization;
  using Common.Runtime;

  /// <summary>
  /// A server policy rejection. It carries the warning code, text and agent from the response.
  /// </summary>
  [Serializable]
  public sealed class WrappedServerPolicyException : WrappedFailureResponseException {
    #region Constructor

    public WrappedServerPolicyException(string message, Exception innerException, WrappedDiagnosticHeader diagnosticInformation, WrappedSipResponseData sipResponseData, int warningCode, string warning, string warningAgent)
      : base(message, innerException, diagnosticInformation, sipResponseData) {
      WarningCode = warningCode;
      Warning = warning;
      WarningAgent = warningAgent;
      // Data.Add throws on duplicate keys, so these names must stay distinct from
      // "DiagnosticInformation" and "SipResponseData".
      Data.Add("WarningCode", warningCode);
      // Null warning text or agent is still added under its key. The base class, by contrast,
      // skips null parts.
      Data.Add("Warning", warning);
      Data.Add("WarningAgent", warningAgent);
    }

    private WrappedServerPolicyException(SerializationInfo info, StreamingContext context)
      : base(info, context) {
      WarningCode = info.GetInt32("WarningCode");
      WarningAgent = info.GetString("WarningAgent");
      Warning = info.GetString("Warning");
    }

    #endregion

    #region Properties

    public int WarningCode { get; }

    public string WarningAgent { get; }

    public string Warning { get; }

    #endregion

    #region Methods

    public override void GetObjectData(SerializationInfo info, StreamingContext context) {
      // The base values are written first. AddValue throws SerializationException if a key here
      // repeats one the base class has written.
      base.GetObjectData(info, context);

      AssertionHelper.NotNull(info, "info");

      info.AddValue("WarningCode", WarningCode);
      info.AddValue("WarningAgent", WarningAgent);
      info.AddValue("Warning", Warning);
    }

    #endregion
  }
}
