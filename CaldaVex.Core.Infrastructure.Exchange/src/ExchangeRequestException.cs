using System;
using System.Runtime.Serialization;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Infrastructure.Exchange.Ews;

namespace CaldaVex.Core.Infrastructure.Exchange
{
    /// <summary>
    /// Represents a failure to perform an operation against Exchange.
    /// The FailureReason property on the exception can be used to determine why.
    /// </summary>
    [Serializable]
    public sealed class ExchangeRequestException : Exception
    {
        /// <summary>
        /// Initializes an instance of the ExchangeRequestException class.
        /// </summary>
        /// <param name="message">A human-readable message associated with the exception.</param>
        /// <param name="failureReason">The reason for failure.</param>
        /// <param name="diagnosticHeaders">The diagnostic headers returned from Exchange.</param>
        public ExchangeRequestException(string message, ExchangeRequestFailureReason failureReason, ExchangeDiagnosticHeaders diagnosticHeaders)
            : this(message, failureReason, diagnosticHeaders, null) { }

        /// <summary>
        /// Initializes an instance of the ExchangeRequestException class without diagnostic headers.
        /// </summary>
        /// <param name="message">A human-readable message associated with the exception.</param>
        /// <param name="failureReason">The reason for failure.</param>
        public ExchangeRequestException(string message, ExchangeRequestFailureReason failureReason)
            : this(message, failureReason, null) { }

        /// <summary>
        /// Initializes an instance of the ExchangeRequestException class.
        /// </summary>
        /// <param name="message">A human-readable message associated with the exception.</param>
        /// <param name="failureReason">The reason for failure.</param>
        /// <param name="diagnosticHeaders">The diagnostic headers returned from Exchange.</param>
        /// <param name="innerException">The exception the request operation generated.</param>
        public ExchangeRequestException(string message, ExchangeRequestFailureReason failureReason, ExchangeDiagnosticHeaders diagnosticHeaders, Exception innerException)
            : base(message, innerException)
        {
            FailureReason = failureReason;
            DiagnosticHeaders = diagnosticHeaders;

            // Data.Add throws ArgumentException on a repeated key, so each key is added once per
            // constructor chain. On .NET Framework, Data values must be serializable, and
            // ExchangeDiagnosticHeaders is marked [Serializable] for that. DiagnosticHeaders may
            // be null and is still stored.
            Data.Add("FailureReason", FailureReason);
            Data.Add("DiagnosticHeaders", DiagnosticHeaders);
        }

        /// <summary>
        /// Gets the diagnostic headers.
        /// </summary>
        public ExchangeDiagnosticHeaders DiagnosticHeaders { get; }

        /// <summary>
        /// Gets the reason for failure to perform the operation against Exchange. This cannot be specified externally.
        /// </summary>
        public ExchangeRequestFailureReason FailureReason { get; }

        /// <summary>
        /// Initializes an instance of the ExchangeRequestException class.
        /// </summary>
        /// <param name="message">A human-readable message associated with the exception.</param>
        /// <param name="failureReason">The reason for failure.</param>
        /// <param name="diagnosticHeaders">The diagnostic headers returned from Exchange.</param>
        /// <param name="responseCode">The Exchange Web Services response code.</param>
        /// <param name="responseMessage">The Exchange Web Services response message.</param>
        /// <param name="detailedResponseMessage">The detailed Exchange Web Services response message.</param>
        public ExchangeRequestException(string message,
                                        ExchangeRequestFailureReason failureReason,
                                        ExchangeDiagnosticHeaders diagnosticHeaders,
                                        WrappedResponseCode responseCode,
                                        string responseMessage,
                                        string detailedResponseMessage)
            : this(message, failureReason, diagnosticHeaders)
        {
            // These keys differ from the two the chained constructor already added; reusing either
            // name would make Add throw.
            Data.Add("ResponseCode", responseCode);
            Data.Add("ResponseMessage", responseMessage);
            Data.Add("ResponseDetail", detailedResponseMessage);
        }

        /// <summary>
        /// Initializes an instance of the ExchangeRequestException class from serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The serialization context.</param>
        private ExchangeRequestException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            FailureReason = (ExchangeRequestFailureReason)info.GetValue("FailureReason", typeof(ExchangeRequestFailureReason));
        }

        /// <summary>
        /// Gets the exception object data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The serializtion context.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            AssertionHelper.NotNull(info, "info");

            // Only FailureReason is written explicitly. DiagnosticHeaders and the response details
            // reach the stream through Data, which the base call serializes.
            info.AddValue("FailureReason", FailureReason);
        }
    }
}
