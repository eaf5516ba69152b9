/*
 * Event data for a call state transition, holding the new state, the prior state and the reason
 * for the change.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Collaboration {
  using System;

  public sealed class WrappedCallStateChangedEventArgs : EventArgs {
    #region Constructors

    /// <summary>
    /// The new state comes first here, which is the reverse of the order in which the properties
    /// are declared.
    /// </summary>
    public WrappedCallStateChangedEventArgs(WrappedCallState state, WrappedCallState previousState, WrappedCallStateTransitionReason transitionReason) {
      State = state;
      PreviousState = previousState;
      TransitionReason = transitionReason;
    }

    #endregion

    #region Properties

    public WrappedCallState PreviousState { get; }

    public WrappedCallState State { get; }

    public WrappedCallStateTransitionReason TransitionReason { get; }

    #endregion
  }
}
