using System.Collections.Generic;

namespace CaldaVex.Core.Infrastructure.Exchange.Autodiscovery
{
    /// <summary>
    /// Provides the candidate Autodiscover URLs to try for an email address.
    /// </summary>
    public interface IAutodiscoverUrlProvider
    {
        /// <summary>
        /// Gets the candidate Autodiscover URLs for the given email address, in the order to try them.
        /// </summary>
        IEnumerable<string> GetCandidateAutodiscoverUrls(string emailAddress);
    }
}
