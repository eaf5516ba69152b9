/*
 * Serializable exception for a failed operation, adding a failure reason code that is also stored
 * in Data under "FailureReason".
 */
namespace CaldaVex.Core.Ucma.Wrappers.Signaling {
  using System;
  using System.Runtime.Serialization;
  using Common.Runtime;

  [Serializable]
  public sealed class WrappedOperationFailureException : WrappedRealTimeException {
    #region Constructors

    public WrappedOperationFailureException(string message, Exception innerException, WrappedOperationFailureReason failureReason)
      : base(message, innerException) {
      FailureReason = failureReason;
      Data.Add("FailureReason", failureReason);
    }

    private WrappedOperationFailureException(SerializationInfo info, StreamingContext context)
      : base(info, context) {
      // Rebuilds the reason from the same key that GetObjectData writes, cast back to its enum
      // type.
      FailureReason = (WrappedOperationFailureReason)info.GetValue("FailureReason", typeof(WrappedOperationFailureReason));
    }

    #endregion

    #region Properties

    public WrappedOperationFailureReason FailureReason { get; }

    #endregion

    #region Methods

    public override void GetObjectData(SerializationInfo info, StreamingContext context) {
      // The base data goes first, then the reason is added.
      base.GetObjectData(info, context);

      AssertionHelper.NotNull(info, "info");

      info.AddValue("FailureReason", FailureReason);
    }

    #endregion
  }
}
