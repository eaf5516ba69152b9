using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.FoundationApi.Collaboration
{
    /// <summary>
    /// An exception that indicates a requested agent does not exist.
    /// </summary>
    [Serializable]
    public sealed class AgentNotFoundException : Exception
    {
        /// <summary>
        /// Creates a new AgentNotFoundException instance.
        /// </summary>
        /// <param name="errorMessage">A string describing the error that has occurred.</param>
        public AgentNotFoundException(string errorMessage)
            : base(errorMessage)
        {
        }

        /// <summary>
        /// Creates a new AgentNotFoundException instance.
        /// </summary>
        /// <param name="errorMessage">A string describing the error that has occurred.</param>
        /// <param name="innerException">The inner exception that is the cause of this exception.</param>
        public AgentNotFoundException(string errorMessage, Exception innerException)
            : base(errorMessage, innerException)
        {
        }

        /// <summary>
        /// Creates a new AgentNotFoundException instance from serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The serialization context.</param>
        private AgentNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
