/*
 * Event data for a registration state transition, holding the new state, the previous state and
 * the transition reason.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Signaling {
  using System;

  public sealed class WrappedRegistrationStateChangedEventArgs : EventArgs {
    #region Constructors

    /// <summary>
    /// Takes the new state before the previous one, and since both have the same type, swapped
    /// arguments at a call site would still compile.
    /// </summary>
    public WrappedRegistrationStateChangedEventArgs(WrappedRegistrationState state, WrappedRegistrationState previousState, WrappedRegistrationTransitionReason reason) {
      State = state;
      PreviousState = previousState;
      Reason = reason;
    }

    #endregion

    #region Properties

    public WrappedRegistrationState State { get; }

    public WrappedRegistrationState PreviousState { get; }

    public WrappedRegistrationTransitionReason Reason { get; }

    #endregion
  }
}
