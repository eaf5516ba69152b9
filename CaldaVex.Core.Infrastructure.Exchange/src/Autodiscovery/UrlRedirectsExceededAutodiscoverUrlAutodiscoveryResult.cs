/*
 * Autodiscover URL lookup result that carries no data; its type alone is the outcome.
 */
namespace CaldaVex.Core.Infrastructure.Exchange.Autodiscovery
{
    internal sealed class UrlRedirectsExceededAutodiscoverUrlAutodiscoveryResult : IAutodiscoverUrlAutodiscoveryResult
    {
    }
}
