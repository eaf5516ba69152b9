using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.Common.Utilities
{
    /// <summary>
    /// Thrown when a file system operation fails.
    /// </summary>
    [Serializable]
    public class FileSystemException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The exception that caused this one.</param>
        public FileSystemException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The serialization context.</param>
        protected FileSystemException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
