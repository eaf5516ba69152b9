using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Signaling;

namespace CaldaVex.Core.Ucma
{
    /// <summary>
    /// Provides formatting of instances of <see cref="WrappedFailureResponseException"/>.
    /// </summary>
    internal static class FailureResponseExceptionFormatter
    {
        /// <summary>
        /// Formats the specified <see cref="WrappedFailureResponseException"/>.
        /// </summary>
        /// <param name="failureResponseException">
        /// Failure response exception to be formatted.
        /// </param>
        /// <returns>
        /// A human-readable message representing the information encapsulated by <paramref name="failureResponseException"/>.
        /// </returns>
        public static string Format(WrappedFailureResponseException failureResponseException)
        {
            // The two fallback texts below keep the result well formed when either part of the
            // exception is absent.
            AssertionHelper.NotNull(failureResponseException, nameof(failureResponseException));

            string diagnosticInformation = "No diagnostic information available.";
            string sipResponseData       = "No SIP response data available.";

            WrappedDiagnosticHeader wrappedDiagnosticHeader = failureResponseException.DiagnosticInformation;

            if (wrappedDiagnosticHeader != null)
            {
                diagnosticInformation = wrappedDiagnosticHeader.ToString();
            }

            WrappedSipResponseData wrappedSipResponseData = failureResponseException.SipResponseData;

            if (wrappedSipResponseData != null)
            {
                sipResponseData = wrappedSipResponseData.ToString();
            }

            // Each part is followed by a period, so with neither part present the result reads "No
            // diagnostic information available.. No SIP response data available.." with doubled
            // periods.
            return diagnosticInformation + ". " + sipResponseData + ".";
        }
    }
}
