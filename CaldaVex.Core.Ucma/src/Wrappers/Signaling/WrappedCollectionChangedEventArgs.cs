/*
 * Generic event data carrying the single collection item affected by a change, stored without a
 * null check.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Signaling {
  using System;
  using Common.Runtime;

  public sealed class WrappedCollectionChangedEventArgs<TCollectionItem> : EventArgs {
    #region Constructors

    public WrappedCollectionChangedEventArgs(TCollectionItem item) {
      Item = item;
    }

    #endregion

    #region Properties

    public TCollectionItem Item { get; }

    #endregion
  }
}
