/*
 * Result of a successful Autodiscover URL lookup, holding the Exchange services URL it produced; a
 * null or empty URL is rejected at construction.
 */
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Infrastructure.Exchange.Autodiscovery
{
    internal sealed class SuccessfulAutodiscoverUrlAutodiscoveryResult : IAutodiscoverUrlAutodiscoveryResult
    {
        public SuccessfulAutodiscoverUrlAutodiscoveryResult(string exchangeServicesUrl)
        {
            AssertionHelper.NotNullOrEmpty(exchangeServicesUrl, nameof(exchangeServicesUrl));

            this.ExchangeServicesUrl = exchangeServicesUrl;
        }

        public string ExchangeServicesUrl { get; }
    }
}
