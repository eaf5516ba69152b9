using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Infrastructure.Exchange.WebService
{
    /// <summary>
    /// Wraps an Exchange token.
    /// </summary>
    public sealed class ExchangeToken
    {
        /// <summary>
        /// Initializes an instance of the ExchangeToken class.
        /// </summary>
        /// <param name="exchangeToken">The bearer token.</param>
        public ExchangeToken(string exchangeToken)
        {
            AssertionHelper.NotNullOrEmpty(exchangeToken, "exchangeToken");

            Token = exchangeToken;
        }

        /// <summary>
        /// Gets the token.
        /// </summary>
        public string Token { get; }

        /// <summary>
        /// Gets an obfuscated representation of the token.
        /// </summary>
        public override string ToString()
        {
            // The token value is never included, so logging this object does not record the
            // credential.
            return "[Exchange Online Auth Token]";
        }

    }
}
