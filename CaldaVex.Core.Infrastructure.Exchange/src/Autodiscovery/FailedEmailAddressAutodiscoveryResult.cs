/*
 * Result of an email address lookup that failed, holding only the failure reason reported by the
 * URL provider.
 */
namespace CaldaVex.Core.Infrastructure.Exchange.Autodiscovery
{
    internal sealed class FailedEmailAddressAutodiscoveryResult : IEmailAddressAutodiscoveryResult
    {
        public FailedEmailAddressAutodiscoveryResult(AutodiscoverUrlProviderFailureReason failureReason)
        {
            this.FailureReason = failureReason;
        }

        public AutodiscoverUrlProviderFailureReason FailureReason { get; }
    }
}
