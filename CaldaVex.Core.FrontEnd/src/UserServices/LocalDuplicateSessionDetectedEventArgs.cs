/*
 * Event arguments that carry one session ID, which the constructor requires to be non-null.
 */
namespace CaldaVex.Core.FrontEnd.UserServices {

  using CaldaVex.Core.Common.Runtime;
  using System;

  public sealed class LocalDuplicateSessionDetectedEventArgs : EventArgs {

    public LocalDuplicateSessionDetectedEventArgs(String sessionId) {
      AssertionHelper.NotNull(sessionId, nameof(sessionId));
      SessionId = sessionId;
    }

    public String SessionId { get; }
  }
}
