using System;
using System.Runtime.Serialization;
using CaldaVex.Core.Collaboration.Connectors;

namespace CaldaVex.Core.FrontEnd.Agent
{
    /// <summary>
    /// The exception that is thrown when the channel service fails to establish a channel for a chat.
    /// </summary>
    [Serializable]
    public class ChannelRequestFailedException:Exception
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="ChannelRequestFailedException"/> class.
        /// </summary>
        /// <param name="message">The message that details the reason for the error.</param>
        public ChannelRequestFailedException(string message):base(message)
        {
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="ChannelRequestFailedException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The serialization context.</param>
        protected ChannelRequestFailedException(SerializationInfo info, StreamingContext context):base(info, context)
        {
        }
    }

    /// <summary>
    /// The exception that is thrown when the channel service fails to establish a channel for a chat as the channel has not been provisioned.
    /// </summary>
    [Serializable]
    public sealed class ChannelNotProvisionedException:ChannelRequestFailedException
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="ChannelNotProvisionedException"/>.
        /// </summary>
        /// <param name="message">The message that details the reason for the error.</param>
        public ChannelNotProvisionedException(string message):base(message)
        {
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="ChannelNotProvisionedException"/> with serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The serialization context.</param>
        private ChannelNotProvisionedException(SerializationInfo info, StreamingContext context):base(info, context)
        {
        }
    }
}
