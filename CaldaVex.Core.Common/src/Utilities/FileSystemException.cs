using System;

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
    }
}
