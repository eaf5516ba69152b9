/*
 * Declares the message flow of an instant messaging call. It sends a message either as an outbound
 * message object or as a content type with raw bytes. It tracks local and remote composing state
 * and raises events for state changes and received messages. The enums below give flow, composing
 * and block-all states and message formats.
 */
using System;

using System.Net.Mime;
using System.Threading.Tasks;

using CaldaVex.Core.Ucma.Wrappers.Utilities;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    public interface IWrappedInstantMessagingFlow : IEventWrapper
    {
        event EventHandler<WrappedMediaFlowStateChangedEventArgs> StateChanged;
        event EventHandler<WrappedInstantMessageReceivedEventArgs> MessageReceived;
        event EventHandler<WrappedComposingStateChangedEventArgs> RemoteComposingStateChanged;

        IWrappedInstantMessagingCall Call { get; }
        WrappedComposingState LocalComposingState { get; set; }
        WrappedMediaFlowState State { get; }
        WrappedInstantMessagingMediaCapabilities SupportedRemoteMediaCapabilities { get; }

        Task SendMessageAsync(IWrappedOutboundInstantMessage outboundInstantMessage);
        Task SendMessageAsync(ContentType contentType, byte[] body);
    }

    public enum WrappedComposingState
    {
        Composing,
        Idle
    }

    public enum WrappedMediaFlowState
    {
        Active,
        Terminated,
        Idle
    }

    public enum WrappedInstantMessagingBlockAllMode
    {
        Disabled,
        Enabled,
        NotSupported
    }

    /// <summary>
    /// Bit flags: All is 63, the sum 1+2+4+8+16+32 of the six formats, so PlainText | HtmlText is
    /// 33.
    /// </summary>
    [Flags]
    public enum WrappedInstantMessagingFormat
    {
        PlainText = 1,
        RichTextFormat = 2,
        Ink = 4,
        Gif = 8,
        MimeAlternate = 16,
        HtmlText = 32,
        All = 63
    }
}
