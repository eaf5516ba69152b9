using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Infrastructure.Exchange
{
    /// <summary>
    /// A diagnostic bundle associated with the provisioning of Exchange Server Web Services.
    /// </summary>
    [Serializable]
    public sealed class ExchangeServicesDiagnosticsBundle : IExchangeServicesDiagnosticsBundle
    {
        /// <summary>
        /// The sequence is stored as given, not copied. Each ToString enumerates it again, so a
        /// lazy or changing source gives different output each time.
        /// </summary>
        private readonly IEnumerable<DiagnosticAction> diagnosticActions;

        /// <summary>
        /// Initializes an instance of the ExchangeServicesDiagnosticsBundle class.
        /// </summary>
        /// <param name="diagnosticActions">The diagnostic actions.</param>
        public ExchangeServicesDiagnosticsBundle(IEnumerable<DiagnosticAction> diagnosticActions)
        {
            AssertionHelper.NotNull(diagnosticActions, "diagnosticActions");

            this.diagnosticActions = diagnosticActions;
        }

        /// <summary>
        /// Gets a string representation of the diagnostic bundle.
        /// </summary>
        /// <returns>A string representing the diagnostic bundle.</returns>
        public override string ToString()
        {
            // Each action is on its own line using its own ToString. An empty sequence yields
            // Actions=' followed by only a newline.
            return $"[Exchange Services Diagnostics Bundle: " +
                       $"Actions='{Environment.NewLine}{string.Join(Environment.NewLine, diagnosticActions)}']";
        }
    }
}
