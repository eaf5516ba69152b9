/*
 * Serializable exception for a message that failed to parse, carrying a parsing failure reason and
 * a line number.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Signaling {
  using System;
  using System.Runtime.Serialization;
  using Common.Runtime;

  [Serializable]
  public sealed class WrappedMessageParsingException : WrappedRealTimeException {
    #region Constructor

    public WrappedMessageParsingException(string message, Exception innerException, WrappedParsingFailureReason failureReason, int lineNumber)
      : base(message, innerException) {
      // Unlike the other failure exceptions here, neither value is copied into Data, so both are
      // reachable only through the properties.
      ParsingFailureReason = failureReason;
      LineNumber = lineNumber;
    }

    private WrappedMessageParsingException(SerializationInfo info, StreamingContext context)
      : base(info, context) {
      ParsingFailureReason = (WrappedParsingFailureReason)info.GetValue("ParsingFailureReason", typeof(WrappedParsingFailureReason));
      LineNumber = info.GetInt32("LineNumber");
    }

    #endregion

    #region Properties

    public WrappedParsingFailureReason ParsingFailureReason { get; }

    public int LineNumber { get; }

    #endregion

    #region Methods

    public override void GetObjectData(SerializationInfo info, StreamingContext context) {
      base.GetObjectData(info, context);

      AssertionHelper.NotNull(info, "info");

      // These key names must match the ones the private serialization constructor reads back.
      info.AddValue("ParsingFailureReason", ParsingFailureReason);
      info.AddValue("LineNumber", LineNumber);
    }

    #endregion
  }
}
