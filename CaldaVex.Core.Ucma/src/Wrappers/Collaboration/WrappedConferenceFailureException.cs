/*
 * Serializable exception for a failed conference command, carrying a display string, a general
 * reason, a specific reason and a failure reason code. The public constructor also copies each
 * detail into the exception's Data dictionary. GetObjectData and the private serialization
 * constructor write and read the same four keys, so those key names must stay in step.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Collaboration {
  using System;
  using System.Runtime.Serialization;
  using Common.Runtime;
  using Signaling;

  [Serializable]
  public sealed class WrappedConferenceFailureException : WrappedRealTimeException {
    #region Constructor

    public WrappedConferenceFailureException(string message, string displayString, string generalReason, string reason, WrappedCommandFailureReason failureReason, Exception innerException)
      : base(message, innerException) {
      DisplayString = displayString;
      GeneralReason = generalReason;
      Reason = reason;
      FailureReason = failureReason;

      Data.Add("DisplayString", displayString);
      Data.Add("GeneralReason", generalReason);
      Data.Add("Reason", reason);
      Data.Add("FailureReason", failureReason);
    }

    private WrappedConferenceFailureException(SerializationInfo info, StreamingContext context)
      : base(info, context) {
      DisplayString = info.GetString("DisplayString");
      GeneralReason = info.GetString("GeneralReason");
      Reason = info.GetString("Reason");
      // The enum is read back by type from the boxed value that GetObjectData writes under the
      // same key.
      FailureReason = (WrappedCommandFailureReason)info.GetValue("FailureReason", typeof(WrappedCommandFailureReason));
    }

    #endregion

    #region Properties

    public string DisplayString { get; }

    public string GeneralReason { get; }

    public string Reason { get; }

    public WrappedCommandFailureReason FailureReason { get; }

    #endregion

    #region Methods

    public override void GetObjectData(SerializationInfo info, StreamingContext context) {
      // The base data, including message and inner exception, is written first; the four
      // conference fields are then added under their own keys.
      base.GetObjectData(info, context);

      AssertionHelper.NotNull(info, "info");

      info.AddValue("DisplayString", DisplayString);
      info.AddValue("GeneralReason", GeneralReason);
      info.AddValue("Reason", Reason);
      info.AddValue("FailureReason", FailureReason);
    }

    #endregion
  }
}
