using System.Threading.Tasks;

namespace CaldaVex.Core.Infrastructure.Exchange
{
    /// <summary>
    /// Resolves the Exchange Web Services URL to use for a mailbox.
    /// </summary>
    public interface IExchangeServicesUrlProvider
    {
        /// <summary>
        /// Asynchronously resolves the Exchange Web Services URL for the mailbox with the given email address.
        /// </summary>
        Task<ExchangeServicesUrlResolutionResult> GetExchangeServicesUrlAsync(string emailAddress);
    }
}
