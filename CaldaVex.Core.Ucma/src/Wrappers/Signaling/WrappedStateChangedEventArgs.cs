/*
 * Generic event data for a transition between two values of any state type, taking the previous
 * state first.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Signaling {
  using System;

  public sealed class WrappedStateChangedEventArgs<T> : EventArgs {
    #region Constructors

    public WrappedStateChangedEventArgs(T previousState, T newState) {
      PreviousState = previousState;
      State = newState;
    }

    #endregion

    #region Properties

    public T PreviousState { get; }

    public T State { get; }

    #endregion
  }
}
