/*
 * Event data carrying the incoming real-time connection that was added, stored without a null
 * check.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Signaling {
  using System;
  using Common.Runtime;

  public sealed class WrappedIncomingConnectionAddedEventArgs : EventArgs {
    #region Constructors

    public WrappedIncomingConnectionAddedEventArgs(IWrappedRealTimeConnection item) {
      Item = item;
    }

    #endregion

    #region Properties

    public IWrappedRealTimeConnection Item { get; }

    #endregion
  }
}
