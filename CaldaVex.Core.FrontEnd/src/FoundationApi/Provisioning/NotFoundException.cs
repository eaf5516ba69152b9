using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.FoundationApi.Provisioning
{
    /// <summary>An exception that is thrown when a the agent operation failed as the object is not found in the system.</summary>
    [Serializable]
    public sealed class NotFoundException : Exception
    {
        /// <summary>Creates a new instance of the <see cref="NotFoundException" /> class.</summary>
        /// <param name="message">The message describing the exception in more detail.</param>
        public NotFoundException(string message) : base(message)
        {
        }

        /// <summary>Creates a new instance of the <see cref="NotFoundException" /> class with serialized data.</summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The serialization context.</param>
        private NotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
