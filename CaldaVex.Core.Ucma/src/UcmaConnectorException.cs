using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.Ucma
{
    /// <summary>
    /// Represents an exception that occurred during a UCMA operation.
    /// </summary>
    [Serializable]
    public abstract class UcmaConnectorException : Exception
    {
        /// <summary>
        /// Creates an instance of a <see cref="UcmaConnectorException"/>.
        /// </summary>
        protected UcmaConnectorException()
        {
            // All work is done in base method.
        }

        /// <summary>
        /// Creates an instance of a <see cref="UcmaConnectorException"/>.
        /// </summary>
        /// <param name="message">The technical message relating to this exception.</param>
        protected UcmaConnectorException(string message)
            : base(message)
        {
            // All work is done in base constructor.
        }

        /// <summary>
        /// Creates an instance of a <see cref="UcmaConnectorException"/>.
        /// </summary>
        /// <param name="message">The technical message relating to this exception.</param>
        /// <param name="exception">The exception that caused this exception.</param>
        protected UcmaConnectorException(string message, Exception exception)
            : base(message, exception)
        {
            // All work is done in base constructor.
        }

        /// <summary>
        /// Creates an instance of a <see cref="UcmaConnectorException"/> from serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The serialization context.</param>
        protected UcmaConnectorException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
