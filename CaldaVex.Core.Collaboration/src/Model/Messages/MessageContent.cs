/*
 * Holds a plain message body: an ordered sequence of parts plus an alert flag. Equality needs the
 * same type, the same parts in the same order, and the same flag. The hash is built from the flag
 * followed by each part.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Collaboration.Model.Messages
{
    /// <summary>
    /// Default content for IMessage implementations.
    /// </summary>
    public sealed class MessageContent : IMessageContent
    {
        public MessageContent(IEnumerable<IMessagePart> body, bool isAlert)
        {
            // Only null is rejected. An empty sequence is allowed, and the reference is stored as
            // given.
            AssertionHelper.NotNull(body, "body");
            Body = body;
            IsAlert = isAlert;
        }

        public IEnumerable<IMessagePart> Body { get; }
        public bool IsAlert { get; }

        public bool Equals(IMessageContent other)
        {
            MessageContent c = other as MessageContent;
            return c != null &&
                   Body.SequenceEqual(c.Body) &&
                   IsAlert.Equals(c.IsAlert);
        }

        public override bool Equals(object obj)
        {
            MessageContent c = obj as MessageContent;
            return this.Equals(c);
        }

        public override int GetHashCode()
        {
            HashCodeBuilder builder = new HashCodeBuilder();
            builder.AddItem(IsAlert);
            // Parts are added one by one in order, mirroring the order-sensitive SequenceEqual in
            // Equals. Equal contents therefore give equal hashes, provided each part's hash agrees
            // with its Equals.
            foreach (IMessagePart part in Body)
            {
                builder.AddItem(part);
            }
            return builder.Result;
        }

        public override string ToString()
        {
            // Count() enumerates the body each time this runs.
            return $"[MessageContent: Parts='{Body.Count()}', IsAlert='{IsAlert}']";
        }
    }
}
