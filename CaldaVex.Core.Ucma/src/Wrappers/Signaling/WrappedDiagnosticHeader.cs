/*
 * Serializable snapshot of a diagnostic header: an error code plus reason, source, sub-error
 * warning and value strings. It implements ISerializable itself, so GetObjectData and the private
 * constructor must keep the same five keys.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Signaling {
  using System;
  using System.Runtime.Serialization;
  using Common.Runtime;

  [Serializable]
  public sealed class WrappedDiagnosticHeader : ISerializable {
    #region Constructors

    public WrappedDiagnosticHeader(int errorCode, string reason, string source, string subErrorWarning, string value) {
      ErrorCode = errorCode;
      // Null strings become empty here, so an instance built by this constructor never exposes
      // null. A deserialized instance keeps whatever strings were stored.
      Reason = reason ?? string.Empty;
      Source = source ?? string.Empty;
      SubErrorWarning = subErrorWarning ?? string.Empty;
      Value = value ?? string.Empty;
    }

    private WrappedDiagnosticHeader(SerializationInfo info, StreamingContext context) {
      AssertionHelper.NotNull(info, "info");

      ErrorCode = info.GetInt32("ErrorCode");
      Reason = info.GetString("Reason");
      Source = info.GetString("Source");
      SubErrorWarning = info.GetString("SubErrorWarning");
      Value = info.GetString("Value");
    }

    #endregion

    #region Properties

    public int ErrorCode { get; }

    public string Reason { get; }

    public string Source { get; }

    public string SubErrorWarning { get; }

    public string Value { get; }

    #endregion

    #region Methods

    /// <summary>
    /// Builds a single bracketed summary of all five fields, quoting each one.
    /// </summary>
    public override string ToString() {
      return string.Format("[Diagnostic Header: ErrorCode='{0}', Reason='{1}', Source='{2}', SubErrorWarning='{3}', Value='{4}']", ErrorCode, Reason, Source, SubErrorWarning, Value);
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context) {
      AssertionHelper.NotNull(info, "info");

      info.AddValue("ErrorCode", ErrorCode);
      info.AddValue("Reason", Reason);
      info.AddValue("Source", Source);
      info.AddValue("SubErrorWarning", SubErrorWarning);
      info.AddValue("Value", Value);
    }

    #endregion
  }
}
