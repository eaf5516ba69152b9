/*
 * Exception for failed Active Directory metadata searches. It carries a typed failure reason, both
 * as a property and in the exception's Data dictionary.
 */
using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.Ucma.ActiveDirectory
{
    [Serializable]
    internal sealed class ActiveDirectoryMetadataSearchException : UcmaConnectorException
    {
        public ActiveDirectoryMetadataSearchException(string message, ActiveDirectoryMetadataSearchFailureReason failureReason) 
            : this(message, null, failureReason)
        {
        }

        public ActiveDirectoryMetadataSearchException(string message, Exception innerException, ActiveDirectoryMetadataSearchFailureReason failureReason) 
            : base(message, innerException)
        {
            FailureReason = failureReason;
            // The reason is copied into Data under "FailureReason" so code that reads only
            // Exception.Data still sees it.
            Data.Add("FailureReason", failureReason);
        }

        private ActiveDirectoryMetadataSearchException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public ActiveDirectoryMetadataSearchFailureReason FailureReason { get; }
    }
}
