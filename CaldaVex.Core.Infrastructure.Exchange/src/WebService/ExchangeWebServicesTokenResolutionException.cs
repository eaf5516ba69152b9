using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.Infrastructure.Exchange.WebService
{
    /// <summary>
    /// Thrown when a token for Exchange Web Services could not be obtained.
    /// </summary>
    [Serializable]
    public sealed class ExchangeWebServicesTokenResolutionException : Exception
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="ExchangeWebServicesTokenResolutionException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the failure.</param>
        /// <param name="innerException">The exception that caused the failure, if any.</param>
        public ExchangeWebServicesTokenResolutionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="ExchangeWebServicesTokenResolutionException"/> class from serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The serialization context.</param>
        private ExchangeWebServicesTokenResolutionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
