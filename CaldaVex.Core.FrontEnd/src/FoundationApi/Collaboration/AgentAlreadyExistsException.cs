using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.FoundationApi.Collaboration
{
    /// <summary>An exception that is thrown when a the agent already exists.</summary>
    [Serializable]
    public sealed class AgentAlreadyExistsException : Exception
    {
        /// <summary>Creates a new instance of the <see cref="AgentAlreadyExistsException" /> class.</summary>
        /// <param name="message">The message describing the exception in more detail.</param>
        public AgentAlreadyExistsException(string message) : base(message)
        {
        }

        /// <summary>Creates a new instance of the <see cref="AgentAlreadyExistsException" /> class with serialized data.</summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The serialization context.</param>
        private AgentAlreadyExistsException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
