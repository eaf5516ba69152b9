/*
 * Generic event data for an incoming call of any call type, with the remote participant and a
 * toast message. None of the three values is checked for null.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Collaboration {
  using System;
  using Common.Runtime;

  public sealed class WrappedCallReceivedEventArgs<TCall> : EventArgs {
    #region Constructors

    public WrappedCallReceivedEventArgs(TCall call, IWrappedConversationParticipant remoteParticipant, WrappedToastMessage toastMessage) {
      Call = call;
      RemoteParticipant = remoteParticipant;
      ToastMessage = toastMessage;
    }

    #endregion

    #region Properties

    public TCall Call { get; }

    public IWrappedConversationParticipant RemoteParticipant { get; }

    public WrappedToastMessage ToastMessage { get; }

    #endregion
  }
}
