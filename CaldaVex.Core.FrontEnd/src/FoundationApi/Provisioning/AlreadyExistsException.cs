using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.FoundationApi.Provisioning
{
    /// <summary>An exception that is thrown when a the agent operation failed as the requested agent already exists in the system.</summary>
    [Serializable]
    public sealed class AlreadyExistsException : Exception
    {
        /// <summary>Creates a new instance of the <see cref="AlreadyExistsException" /> class.</summary>
        /// <param name="message">The message describing the exception in more detail.</param>
        public AlreadyExistsException(string message) : base(message)
        {
        }

        /// <summary>Creates a new instance of the <see cref="AlreadyExistsException" /> class with serialized data.</summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The serialization context.</param>
        private AlreadyExistsException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
