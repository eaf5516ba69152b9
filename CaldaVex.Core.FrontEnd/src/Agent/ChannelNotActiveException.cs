/*
 * Serializable exception carrying only a message; its serialization constructor can be private
 * because the class is sealed.
 */
using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Agent
{
    [Serializable]
    public sealed class ChannelNotActiveException : Exception
    {
        public ChannelNotActiveException(string message) : base(message)
        {
        }

        private ChannelNotActiveException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
