using System.Threading.Tasks;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Infrastructure.Exchange
{
    /// <summary>
    /// Provides Exchange Server Web Services URLs.
    /// </summary>
    public sealed class StaticExchangeServicesUrlProvider : IExchangeServicesUrlProvider
    {
        private readonly string exchangeServicesUrl;

        /// <summary>
        /// Initializes an instance of the StaticExchangeServicesUrlProvider class.
        /// </summary>
        /// <param name="exchangeServicesUrl">The Exchange Services URL.</param>
        public StaticExchangeServicesUrlProvider(string exchangeServicesUrl)
        {
            AssertionHelper.NotNullOrEmpty(exchangeServicesUrl, "exchangeServicesUrl");

            this.exchangeServicesUrl = exchangeServicesUrl;
        }

        /// <summary>
        /// Gets the Exchange Services URL.
        /// </summary>
        /// <param name="emailAddress">The email address of the mailbox.</param>
        /// <returns>The Exchange Services URL.</returns>
        public Task<ExchangeServicesUrlResolutionResult> GetExchangeServicesUrlAsync(string emailAddress)
        {
            // The address is validated but otherwise ignored. Every mailbox resolves to the same
            // configured URL.
            AssertionHelper.NotNullOrEmpty(emailAddress, "emailAddress");

            // No resolution steps were taken, so the result carries no diagnostics bundle.
            return Task.FromResult(new ExchangeServicesUrlResolutionResult(exchangeServicesUrl, null));
        }

        /// <summary>
        /// Gets a string representation of the static Exchange Services URL provider.
        /// </summary>
        /// <returns>The string representation of the static Exchange Services URL provider.</returns>
        public override string ToString()
        {
            return $"[Static Exchange Services URL Provider: " +
                       $"Exchange Services URL='{exchangeServicesUrl}']";
        }
    }
}
