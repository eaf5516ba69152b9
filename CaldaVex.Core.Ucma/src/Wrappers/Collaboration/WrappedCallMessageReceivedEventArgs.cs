/*
 * Event data for a message received on a call, carrying the message type, content type, a
 * responder and the body bytes.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Collaboration {
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using Common.Runtime;

  public sealed class WrappedCallMessageReceivedEventArgs : EventArgs {
    #region Constructors

    public WrappedCallMessageReceivedEventArgs(WrappedMessageType messageType, System.Net.Mime.ContentType contentType, ICallResponder callResponder, byte[] messageBody) {
      AssertionHelper.NotNull(contentType, "contentType");
      AssertionHelper.NotNull(callResponder, "callResponder");
      AssertionHelper.NotNull(messageBody, "messageBody");

      MessageType = messageType;
      ContentType = contentType;
      CallResponder = callResponder;
      // The body is wrapped in a read-only view, not copied. Handlers cannot change it through
      // this property, but later writes to the caller's array still show through.
      MessageBody = new ReadOnlyCollection<byte>(messageBody);
    }

    #endregion

    #region Properties

    public WrappedMessageType MessageType { get; }

    public System.Net.Mime.ContentType ContentType { get; }

    public ICallResponder CallResponder { get; }

    public IEnumerable<byte> MessageBody { get; }

    #endregion
  }
}
