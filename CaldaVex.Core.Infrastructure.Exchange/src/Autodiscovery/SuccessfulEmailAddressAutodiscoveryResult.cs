/*
 * Result of a successful email address lookup, holding the Exchange services URL it produced; a
 * null or empty URL is rejected at construction.
 */
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Infrastructure.Exchange.Autodiscovery
{
    internal sealed class SuccessfulEmailAddressAutodiscoveryResult : IEmailAddressAutodiscoveryResult
    {
        public SuccessfulEmailAddressAutodiscoveryResult(string exchangeServicesUrl)
        {
            AssertionHelper.NotNullOrEmpty(exchangeServicesUrl, nameof(exchangeServicesUrl));

            this.ExchangeServicesUrl = exchangeServicesUrl;
        }

        public string ExchangeServicesUrl { get; }
    }
}
