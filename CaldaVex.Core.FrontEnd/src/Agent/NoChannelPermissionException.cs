/*
 * Serializable ChannelRequestFailedException subtype carrying a message; its serialization
 * constructor is protected so derived classes can call it.
 */
using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Agent
{
    [Serializable]
    public class NoChannelPermissionException : ChannelRequestFailedException
    {
        public NoChannelPermissionException(string message) : base(message)
        {
        }

        protected NoChannelPermissionException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
