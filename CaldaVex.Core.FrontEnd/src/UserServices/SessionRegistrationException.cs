/*
 * Builds an exception that carries a SessionRegistrationFailureReason through its constructors,
 * its Data dictionary and runtime serialization. The serialization constructor reads back the
 * "FailureReason" entry that GetObjectData writes, so the two key strings must stay identical.
 */
namespace CaldaVex.Core.FrontEnd.UserServices {

  using CaldaVex.Core.Common.Runtime;
  using System;
  using System.Runtime.Serialization;

  [Serializable]
  public sealed class SessionRegistrationException : Exception {

    /* Constructor */
    public SessionRegistrationException(String message, SessionRegistrationFailureReason sessionRegistrationFailureReason) : this(message, null, sessionRegistrationFailureReason) {}

    /// <summary>
    /// FailureReason is stored in Data as well as in the property, so it shows up in generic
    /// exception dumps.
    /// </summary>
    public SessionRegistrationException(String message, Exception innerException, SessionRegistrationFailureReason sessionRegistrationFailureReason) : base(message, innerException) {
      FailureReason = sessionRegistrationFailureReason;
      // Assigning through the indexer sets the entry and does not throw if the key already exists;
      // nameof yields the key "FailureReason".
      Data[nameof(FailureReason)] = sessionRegistrationFailureReason;
    }

    private SessionRegistrationException(SerializationInfo info, StreamingContext context) : base(info, context) {
      // GetValue throws if the entry is missing, so serialized data without it cannot be read
      // back.
      FailureReason = (SessionRegistrationFailureReason)info.GetValue("FailureReason", typeof(SessionRegistrationFailureReason));
    }

    /* Properties */
    public SessionRegistrationFailureReason FailureReason { get; }

    /* GetObjectData Method */
    public override void GetObjectData(SerializationInfo info, StreamingContext context) {
      // A null info fails inside the base call before the assertion below runs.
      base.GetObjectData(info, context);

      AssertionHelper.NotNull(info, nameof(info));
      info.AddValue("FailureReason", FailureReason);
    }
  }
}
