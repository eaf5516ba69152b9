namespace CaldaVex.Core.Ucma.Conversations.Private
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>An exception that indicates a failure to hand a file transfer to the file cache.</summary>
    [Serializable]
    public sealed class FileTransferCacheException : Exception
    {
        /// <summary>Instantiates a new <see cref="FileTransferCacheException"/> instance.</summary>
        public FileTransferCacheException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>Instantiates a new <see cref="FileTransferCacheException"/> instance from serialized data.</summary>
        private FileTransferCacheException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
