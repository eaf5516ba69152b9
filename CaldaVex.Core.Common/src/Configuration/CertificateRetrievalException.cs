using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.Common.Configuration
{
    /// <summary>
    /// Thrown when a certificate cannot be found or read.
    /// </summary>
    [Serializable]
    public class CertificateRetrievalException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CertificateRetrievalException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public CertificateRetrievalException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CertificateRetrievalException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The exception that caused this one; may be null.</param>
        public CertificateRetrievalException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CertificateRetrievalException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The serialization context.</param>
        protected CertificateRetrievalException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
