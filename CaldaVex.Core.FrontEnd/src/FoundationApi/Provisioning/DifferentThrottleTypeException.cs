using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.FoundationApi.Provisioning
{
    /// <summary>An exception that is thrown when a the agent operation failed as the throttle already exists on the agent, but with a different type.</summary>
    [Serializable]
    public sealed class DifferentThrottleTypeException : Exception
    {
        /// <summary>Creates a new instance of the <see cref="DifferentThrottleTypeException" /> class.</summary>
        /// <param name="message">The message describing the exception in more detail.</param>
        public DifferentThrottleTypeException(string message) : base(message)
        {
        }

        /// <summary>Creates a new instance of the <see cref="DifferentThrottleTypeException" /> class with serialized data.</summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The serialization context.</param>
        private DifferentThrottleTypeException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
