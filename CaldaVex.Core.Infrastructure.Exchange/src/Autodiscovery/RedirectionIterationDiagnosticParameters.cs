/*
 * Immutable holder for one redirect step's target, attempt number and attempt limit, used to
 * render them as text for diagnostics. The constructor rejects a null target and passes the
 * attempt number and the limit through range assertions before storing them. Only ToString reads
 * the fields, formatting them as Target, Attempt and Max Attempts.
 */
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Infrastructure.Exchange.Autodiscovery
{
    internal sealed class RedirectionIterationDiagnosticParameters
    {
        private readonly string redirectionTarget;
        private readonly int redirectionAttempt;
        private readonly int maxRedirectionAttempts;

        public RedirectionIterationDiagnosticParameters(string redirectionTarget, int redirectionAttempt, int maxRedirectionAttempts)
        {
            AssertionHelper.NotNull(redirectionTarget, nameof(redirectionTarget));
            AssertionHelper.InRange(maxRedirectionAttempts, redirectionAttempt, nameof(redirectionTarget));
            AssertionHelper.InRange(int.MaxValue, maxRedirectionAttempts, nameof(redirectionTarget));

            this.redirectionTarget = redirectionTarget;
            this.redirectionAttempt = redirectionAttempt;
            this.maxRedirectionAttempts = maxRedirectionAttempts;
        }

        public override string ToString()
        {
            return $"[Target='{this.redirectionTarget}', Attempt='{this.redirectionAttempt}', Max Attempts='{this.maxRedirectionAttempts}']";
        }
    }
}
