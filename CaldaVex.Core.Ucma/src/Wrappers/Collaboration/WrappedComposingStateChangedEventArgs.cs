/*
 * Event data telling which conversation participant changed composing state and what that state
 * now is; both values are stored unchecked.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Collaboration {
  using System;

  public class WrappedComposingStateChangedEventArgs : EventArgs {
    #region Constructors

    public WrappedComposingStateChangedEventArgs(IWrappedConversationParticipant participant, WrappedComposingState composingState) {
      Participant = participant;
      ComposingState = composingState;
    }

    #endregion

    #region Properties

    public IWrappedConversationParticipant Participant { get; }

    public WrappedComposingState ComposingState { get; }

    #endregion
  }
}
