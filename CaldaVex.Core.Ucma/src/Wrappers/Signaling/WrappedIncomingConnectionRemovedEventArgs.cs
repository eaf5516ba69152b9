/*
 * Event data carrying the incoming real-time connection that was removed, stored without a null
 * check.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Signaling {
  using System;
  using Common.Runtime;

  public sealed class WrappedIncomingConnectionRemovedEventArgs : EventArgs {
    #region Constructors

    public WrappedIncomingConnectionRemovedEventArgs(IWrappedRealTimeConnection item) {
      Item = item;
    }

    #endregion

    #region Properties

    public IWrappedRealTimeConnection Item { get; }

    #endregion
  }
}
