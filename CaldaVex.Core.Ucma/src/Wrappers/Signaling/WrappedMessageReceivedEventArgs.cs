namespace CaldaVex.Core.Ucma.Wrappers.Signaling {
  using System;
  using Common.Runtime;

  /// <summary>
  /// Raised when a message arrives. TextBody is passed through without change and may be null.
  /// </summary>
  public sealed class WrappedMessageReceivedEventArgs : EventArgs {
    #region Constructors

    public WrappedMessageReceivedEventArgs(string textBody) {
      TextBody = textBody;
    }

    #endregion

    #region Properties

    public string TextBody { get; }

    #endregion
  }
}
