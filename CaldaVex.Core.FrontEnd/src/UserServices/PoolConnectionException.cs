/*
 * Exception carrying a PoolConnectionFailureReason. The reason is exposed as a property, copied
 * into the Data dictionary, and written to and read from SerializationInfo under "FailureReason",
 * so it survives serialization.
 */
namespace CaldaVex.Core.FrontEnd.UserServices {

  using CaldaVex.Core.Common.Runtime;
  using System;
  using System.Runtime.Serialization;

  [Serializable]
  public sealed class PoolConnectionException : Exception {

    /* Constructor */
    public PoolConnectionException(String message, PoolConnectionFailureReason failureReason) : this(message, null, failureReason) { }

    public PoolConnectionException(String message, Exception innerException, PoolConnectionFailureReason failureReason) : base(message, innerException) {
      FailureReason = failureReason;
      Data.Add("FailureReason", FailureReason);
    }

    /// <summary>
    /// Data already comes back through base(info, context), so only the property has to be restored
    /// here.
    /// </summary>
    private PoolConnectionException(SerializationInfo info, StreamingContext context) : base(info, context) {
      FailureReason = (PoolConnectionFailureReason)info.GetValue("FailureReason", typeof(PoolConnectionFailureReason));
    }

    /* Properties */
    public PoolConnectionFailureReason FailureReason { get; }

    /* GetObjectData Method */
    public override void GetObjectData(SerializationInfo info, StreamingContext context) {
      // The base call writes the message, the inner exception and Data. The extra value uses the
      // same key that the private constructor reads.
      base.GetObjectData(info, context);

      AssertionHelper.NotNull(info, nameof(info));
      info.AddValue("FailureReason", FailureReason);
    }
  }
}
