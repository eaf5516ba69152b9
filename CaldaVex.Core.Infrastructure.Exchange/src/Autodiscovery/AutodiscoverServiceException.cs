using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.Infrastructure.Exchange.Autodiscovery
{
    /// <summary>
    /// Encapsulates an exception related to a failure with the Autodiscover service.
    /// </summary>
    [Serializable]
    public sealed class AutodiscoverServiceException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AutodiscoverServiceException"/> class.
        /// </summary>
        public AutodiscoverServiceException(string message, Exception innerException, AutodiscoverFailureReason failureReason)
            : base(message, innerException)
        {
            FailureReason = failureReason;
            // The reason is copied into Data so that loggers which dump exception data record it
            // without knowing this type.
            Data.Add(nameof(FailureReason), FailureReason);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AutodiscoverServiceException"/> class.
        /// </summary>
        public AutodiscoverServiceException(string message, Exception innerException, AutodiscoverFailureReason failureReason, string responseContent)
            : this(message, innerException, failureReason)
        {
            ResponseContent = responseContent;
            // Data.Add throws if the key is already present; each key is added only once per
            // constructor chain.
            Data.Add(nameof(ResponseContent), ResponseContent);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AutodiscoverServiceException"/> class from serialized data.
        /// </summary>
        private AutodiscoverServiceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Gets the failure reason.
        /// </summary>
        public AutodiscoverFailureReason FailureReason { get; }

        /// <summary>
        /// Gets the autodiscover response content.
        /// </summary>
        public string ResponseContent { get; }
    }
}
