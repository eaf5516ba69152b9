using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.Common.Identity
{
    /// <summary>
    /// Thrown when a security token cannot be created, e.g. as the signing key cannot sign.
    /// </summary>
    [Serializable]
    public class TokenGenerationException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TokenGenerationException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The exception that caused this one; may be null.</param>
        public TokenGenerationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TokenGenerationException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The serialization context.</param>
        protected TokenGenerationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
