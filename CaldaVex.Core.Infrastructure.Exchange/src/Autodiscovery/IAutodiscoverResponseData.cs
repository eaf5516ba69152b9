using System.Collections.Generic;

namespace CaldaVex.Core.Infrastructure.Exchange.Autodiscovery
{
    /// <summary>
    /// The data read from an Autodiscover response.
    /// </summary>
    public interface IAutodiscoverResponseData
    {
        /// <summary>
        /// Gets the top level error code.
        /// </summary>
        AutodiscoverErrorCode ErrorCode { get; }

        /// <summary>
        /// Gets the top level error message.
        /// </summary>
        string ErrorMessage { get; }

        /// <summary>
        /// Gets the user responses.
        /// </summary>
        IEnumerable<AutodiscoverUserResponse> UserResponses { get; }
    }
}
