/*
 * Exception raised for file transfer repository failures; it adds nothing to
 * UcmaConnectorException but a distinct type that callers can catch.
 */
using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.Ucma
{
    [Serializable]
    public sealed class FileTransferRepositoryException : UcmaConnectorException
    {
        public FileTransferRepositoryException(string message)
            : base(message)
        {
        }

        public FileTransferRepositoryException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Serialization constructor, called by the runtime when a [Serializable] instance is
        /// deserialized; it is private because the class is sealed.
        /// </summary>
        private FileTransferRepositoryException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
