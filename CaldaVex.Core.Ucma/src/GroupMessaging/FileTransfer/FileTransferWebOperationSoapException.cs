/*
 * Extends the file transfer exception with the SOAP fault text read from a failing response. The
 * text is kept both as SoapFaultMessage and under the SoapFaultMessage key of Data, and it may be
 * null. Serialization writes and restores it under that same key, after the base class has stored
 * the failure reason.
 */
using System;
using System.Runtime.Serialization;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.GroupMessaging.FileTransfer
{
    [Serializable]
    internal sealed class FileTransferWebOperationSoapException : FileTransferWebOperationException
    {
        public FileTransferWebOperationSoapException(string message, Exception innerException, FileTransferWebOperationFailureReason failureReason, string soapFaultMessage)
            : base(message, innerException, failureReason)
        {
            Data.Add("SoapFaultMessage", soapFaultMessage);
            SoapFaultMessage = soapFaultMessage;
        }

        /// <summary>
        /// Private because the class is sealed; the serializer calls it to restore the fault text.
        /// </summary>
        private FileTransferWebOperationSoapException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            SoapFaultMessage = info.GetString("SoapFaultMessage");
        }

        /// <summary>
        /// Gets the SOAP fault message associated with the exception.
        /// </summary>
        public string SoapFaultMessage { get; }

        /// <inheritdoc/>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            AssertionHelper.NotNull(info, nameof(info));
            // Store the SOAP fault message so it exists is the deserialised instance.
            info.AddValue("SoapFaultMessage", SoapFaultMessage);
        }
    }
}
