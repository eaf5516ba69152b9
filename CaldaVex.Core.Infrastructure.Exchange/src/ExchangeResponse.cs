using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Infrastructure.Exchange
{
    /// <summary>
    /// Represents a wrapped Exchange response with diagnostic headers attached.
    /// </summary>
    /// <typeparam name="TResponse">The type of the underlying response.</typeparam>
    internal sealed class ExchangeResponse<TResponse>
    {
        /// <summary>
        /// Initializes an instance of the ExchangeResponse class.
        /// </summary>
        /// <param name="response">The underlying response.</param>
        /// <param name="diagnosticHeaders">The diagnostic headers.</param>
        public ExchangeResponse(TResponse response, ExchangeDiagnosticHeaders diagnosticHeaders)
        {
            // Headers are required, but the response itself may be null or default.
            AssertionHelper.NotNull(diagnosticHeaders, nameof(diagnosticHeaders));

            Response = response;
            DiagnosticHeaders = diagnosticHeaders;
        }

        /// <summary>
        /// Gets the underlying response.
        /// </summary>
        public TResponse Response { get; }

        /// <summary>
        /// Gets the diagnostic headers associated with the response.
        /// </summary>
        public ExchangeDiagnosticHeaders DiagnosticHeaders { get; }

        /// <summary>
        /// Gets a string representation of the Exchange response.
        /// </summary>
        /// <returns>A string representing the Exchange response.</returns>
        public override string ToString()
        {
            return $"[Exchange Response: Response='{Response}', Diagnostic Headers='{DiagnosticHeaders}']";
        }
    }
}
