using System;
using System.Runtime.Serialization;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.GroupMessaging.FileTransfer
{
    /// <summary>
    /// A <see cref="FileTransferWebOperationException"/> is thrown when an error has occurred in the course of
    /// executing a file transfer (GMiP 1.7) web operation.
    /// </summary>
    [Serializable]
    internal class FileTransferWebOperationException : UcmaConnectorException
    {
        /// <summary>
        /// The failure reason is kept as a property and also added to Data, so it shows up when the
        /// exception is logged.
        /// </summary>
        public FileTransferWebOperationException(string message, Exception innerException, FileTransferWebOperationFailureReason failureReason)
            : base(message, innerException)
        {
            FailureReason = failureReason;

            // Store the failure reason so it appears with the exception when logged as a string.
            Data.Add("FailureReason", failureReason);
        }

        protected FileTransferWebOperationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            FailureReason = (FileTransferWebOperationFailureReason)info.GetValue("FailureReason", typeof(FileTransferWebOperationFailureReason));
        }

        /// <summary>
        /// Gets the reason for the failure that caused the exception to be thrown.
        /// </summary>
        public FileTransferWebOperationFailureReason FailureReason { get; }

        /// <inheritdoc/>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base data is written first; the failure reason is then added under the key
            // "FailureReason", which deserialization must read back with the same key.
            base.GetObjectData(info, context);

            AssertionHelper.NotNull(info, nameof(info));
            // Store the failure reason so it exists is the deserialised instance.
            info.AddValue("FailureReason", FailureReason);
        }
    }
}
