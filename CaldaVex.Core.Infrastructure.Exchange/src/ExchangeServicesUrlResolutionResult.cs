using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Infrastructure.Exchange
{
    /// <summary>
    /// The result of a Exchange Services URL resolution.
    /// </summary>
    public sealed class ExchangeServicesUrlResolutionResult
    {
        /// <summary>
        /// Initialies an instance of the ExchangeServicesUrlResolutionResult class.
        /// </summary>
        /// <param name="exchangeServicesUrl">The Exchange Services URL.</param>
        /// <param name="diagnosticBundle">The diagnostic bundle associated with the URL resolution.</param>
        public ExchangeServicesUrlResolutionResult(string exchangeServicesUrl, IExchangeServicesDiagnosticsBundle diagnosticBundle)
        {
            AssertionHelper.NotNullOrEmpty(exchangeServicesUrl, "exchangeServicesUrl");

            ExchangeServicesUrl = exchangeServicesUrl;
            DiagnosticBundle = diagnosticBundle;
        }

        /// <summary>
        /// Gets the Exchange Services URL.
        /// </summary>
        public string ExchangeServicesUrl { get; }

        /// <summary>
        /// Gets the diagnostic bundle associated with the URL resolution.
        /// </summary>
        public IExchangeServicesDiagnosticsBundle DiagnosticBundle { get; }

        /// <summary>
        /// Gets a string representation of the URL resolution result.
        /// </summary>
        /// <returns>The string representation of the Exchange Services URL resolution result.</returns>
        public override string ToString()
        {
            return $"[Exchange Services URL Resolution Result: " +
                       $"Exchange Services URL='{ExchangeServicesUrl}', " +
                       $"DiagnosticBundle='{DiagnosticBundle?.ToString() ?? "<none>"}']";
        }
    }
}
