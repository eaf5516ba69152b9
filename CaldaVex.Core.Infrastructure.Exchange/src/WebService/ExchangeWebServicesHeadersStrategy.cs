using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;

using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using Reference = CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference;

namespace CaldaVex.Core.Infrastructure.Exchange.WebService
{
    /// <summary>
    /// Sets the HTTP headers of Exchange Web Services requests (the user agent and the client
    /// request ID) and reads the diagnostic headers of their responses.
    /// </summary>
    internal sealed class ExchangeWebServicesHeadersStrategy : IExchangeWebServicesHeadersStrategy
    {
        private const string UserAgentHeaderName = "User-Agent";
        private const string ClientRequestIdHeaderName = "client-request-id";
        private const string ReturnClientRequestIdHeaderName = "return-client-request-id";
        private const string ServerRequestIdHeaderName = "request-id";
        private const string BackEndServerHeaderName = "X-BEServer";
        private const string FrontEndServerHeaderName = "X-FEServer";

        private readonly string userAgent;
        private string emailAddress;

        /// <summary>
        /// Initialises a new instance of the <see cref="ExchangeWebServicesHeadersStrategy"/> class.
        /// </summary>
        /// <param name="userAgent">The user agent to send with every request.</param>
        public ExchangeWebServicesHeadersStrategy(string userAgent)
        {
            AssertionHelper.NotNullOrEmpty(userAgent, nameof(userAgent));

            this.userAgent = userAgent;
        }

        /// <summary>
        /// Initializes the strategy for the mailbox with the given email address.
        /// </summary>
        /// <param name="emailAddress">The email address of the mailbox.</param>
        public void Initialize(string emailAddress)
        {
            AssertionHelper.NotNullOrEmpty(emailAddress, nameof(emailAddress));

            this.emailAddress = emailAddress;
        }

        /// <summary>
        /// Runs the given operation with the request headers set and returns its result together
        /// with the diagnostic headers of the response.
        /// </summary>
        /// <param name="ewsServiceClient">The client the operation is called on.</param>
        /// <param name="operation">The operation to run.</param>
        /// <param name="operationId">The ID of the operation, sent as the client request ID.</param>
        public async Task<ExchangeResponse<TResult>> ExecuteAsync<TResult>(Reference.ExchangeServicePortTypeClient ewsServiceClient, Func<Task<TResult>> operation, string operationId)
        {
            AssertionHelper.NotNull(ewsServiceClient, nameof(ewsServiceClient));
            AssertionHelper.NotNull(operation, nameof(operation));

            if (this.emailAddress == null)
            {
                throw new InvalidOperationException("Unable to execute operation for Exchange Web Services as the headers strategy has not been initialized.");
            }

            OperationContext operationContext;
            Task<TResult> operationTask;

            // The scope has to be disposed on the thread that created it, so the operation is only
            // started inside it and awaited outside. The context keeps the reply of the call.
            using (new OperationContextScope(ewsServiceClient.InnerChannel))
            {
                operationContext = OperationContext.Current;

                var requestProperty = new HttpRequestMessageProperty();
                requestProperty.Headers[UserAgentHeaderName] = this.userAgent;

                if (!string.IsNullOrEmpty(operationId))
                {
                    requestProperty.Headers[ClientRequestIdHeaderName] = operationId;
                    requestProperty.Headers[ReturnClientRequestIdHeaderName] = "true";
                }

                operationContext.OutgoingMessageProperties[HttpRequestMessageProperty.Name] = requestProperty;

                operationTask = operation();
            }

            var result = await operationTask.ConfigureAwait(continueOnCapturedContext: false);

            var diagnosticHeaders = GetDiagnosticHeaders(operationContext);

            Logger.Verbose("Received Exchange Web Services response for operation '{0}' of mailbox '{1}' with diagnostic headers '{2}'.", operationId, this.emailAddress, diagnosticHeaders);

            return new ExchangeResponse<TResult>(result, diagnosticHeaders);
        }

        private static ExchangeDiagnosticHeaders GetDiagnosticHeaders(OperationContext operationContext)
        {
            HttpResponseMessageProperty responseProperty = null;

            if (operationContext.IncomingMessageProperties != null &&
                operationContext.IncomingMessageProperties.TryGetValue(HttpResponseMessageProperty.Name, out var property))
            {
                responseProperty = property as HttpResponseMessageProperty;
            }

            // A missing header, or a response without HTTP properties, leaves the value null.
            return new ExchangeDiagnosticHeaders(responseProperty?.Headers[ServerRequestIdHeaderName],
                                                 responseProperty?.Headers[BackEndServerHeaderName],
                                                 responseProperty?.Headers[FrontEndServerHeaderName]);
        }
    }
}
