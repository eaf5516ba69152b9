using System;
using System.Runtime.Serialization;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Infrastructure.Exchange
{
    /// <summary>
    /// Represents a failure to provision an Exchange Web Services proxy.
    /// The FailureReason property on the exception can used to determine why.
    /// </summary>
    [Serializable]
    public sealed class ExchangeServicesProvisionException : Exception
    {
        /// <summary>
        /// Initializes an instance of the ExchangeProxyProvisioningException class with no inner
        /// exception and no diagnostic bundle.
        /// </summary>
        /// <param name="message">A human-readable message associated with the exception.</param>
        /// <param name="failureReason">The reason for failure.</param>
        public ExchangeServicesProvisionException(string message, ExchangeServicesProvisionFailureReason failureReason)
            : this(message, null, failureReason, null) { }

        /// <summary>
        /// Initializes an instance of the ExchangeProxyProvisioningException class.
        /// </summary>
        /// <param name="message">A human-readable message associated with the exception.</param>
        /// <param name="innerException">The provisioning exception the operation generated.</param>
        /// <param name="failureReason">The reason for failure.</param>
        /// <param name="exchangeServicesDiagnosticsBundle">A diagnostic bundle associated with the exception.</param>
        public ExchangeServicesProvisionException(string message,
                                                  Exception innerException,
                                                  ExchangeServicesProvisionFailureReason failureReason,
                                                  ExchangeServicesDiagnosticsBundle exchangeServicesDiagnosticsBundle)
            : base(message, innerException)
        {
            // The bundle is not checked and may be null. Data.Add and AddValue both accept a null
            // value.
            FailureReason = failureReason;
            DiagnosticsBundle = exchangeServicesDiagnosticsBundle;

            // The bundle class is [Serializable], which .NET Framework requires for values stored
            // in Data.
            Data.Add("FailureReason", FailureReason);
            Data.Add("DiagnosticsBundle", DiagnosticsBundle);
        }

        /// <summary>
        /// Initializes an instance of the ExchangeServicesProvisionException class from serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The serialization context.</param>
        private ExchangeServicesProvisionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            FailureReason = (ExchangeServicesProvisionFailureReason)info.GetValue("FailureReason", typeof(ExchangeServicesProvisionFailureReason));
            DiagnosticsBundle = (IExchangeServicesDiagnosticsBundle)info.GetValue("DiagnosticsBundle", typeof(IExchangeServicesDiagnosticsBundle));
        }

        /// <summary>
        /// Gets the reason for the exception.
        /// </summary>
        public ExchangeServicesProvisionFailureReason FailureReason { get; }

        /// <summary>
        /// Gets the diagnostics bundle specified for the exception.
        /// </summary>
        public IExchangeServicesDiagnosticsBundle DiagnosticsBundle { get; }

        /// <summary>
        /// Gets the exception object data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The serialization context.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            AssertionHelper.NotNull(info, "info");

            // The bundle is written both here and through Data, so it appears twice in the
            // serialized form.
            info.AddValue("FailureReason", FailureReason);
            info.AddValue("DiagnosticsBundle", DiagnosticsBundle);
        }
    }
}
