/*
 * Event data with no payload; raising the event is itself the signal.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Collaboration {
  using System;

  public sealed class WrappedAutoAcceptNeededEventArgs : EventArgs {
    #region Constructor

    public WrappedAutoAcceptNeededEventArgs() {}

    #endregion
  }
}
