/*
 * Event data for a received instant message, holding the sending participant, text body, MIME
 * content type and SIP request data as read-only values.
 */
using CaldaVex.Core.Ucma.Wrappers.Signaling;
using System;
using System.Net.Mime;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    public class WrappedInstantMessageReceivedEventArgs : EventArgs
    {
        /// <summary>
        /// No argument is checked, so any of them may be null.
        /// </summary>
        public WrappedInstantMessageReceivedEventArgs(IWrappedConversationParticipant sender, string textBody, ContentType contentType, IWrappedSipRequestData messageData)
        {
            this.Sender = sender;
            this.TextBody = textBody;
            this.ContentType = contentType;
            this.MessageData = messageData;
        }

        public IWrappedConversationParticipant Sender { get; }
        public string TextBody { get; }
        public ContentType ContentType { get; }
        public IWrappedSipRequestData MessageData { get; }
    }
}
