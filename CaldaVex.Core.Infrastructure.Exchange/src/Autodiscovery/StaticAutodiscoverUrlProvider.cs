using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Infrastructure.Exchange.Autodiscovery
{
    /// <summary>
    /// Provides a concrete implementation of an <see cref="IAutodiscoverUrlProvider"/>.
    /// </summary>
    public sealed class StaticAutodiscoverUrlProvider : IAutodiscoverUrlProvider
    {
        /// <summary>
        /// The sequence is stored as given and returned for every address, so any later change to
        /// it is visible to callers.
        /// </summary>
        private readonly IEnumerable<string> autodiscoverUrls;

        /// <summary>
        /// Initializes a new instance of the <see cref="StaticAutodiscoverUrlProvider"/> class.
        /// </summary>
        /// <param name="autodiscoverUrls">
        /// The Autodiscover Urls returned as candidates from the
        /// <see cref="GetCandidateAutodiscoverUrls"/> method.
        /// </param>
        public StaticAutodiscoverUrlProvider(IEnumerable<string> autodiscoverUrls)
        {
            AssertionHelper.NotNull(autodiscoverUrls, nameof(autodiscoverUrls));

            this.autodiscoverUrls = autodiscoverUrls;
        }

        /// <summary>
        /// Returns a set of autodiscover urls that are candidates for respsonding to autodiscovery
        /// requests.
        /// </summary>
        /// <param name="emailAddress">The email address of the user requesting the candidate Autodiscover Urls.</param>
        /// <returns>
        /// The set of candidate Autodiscover Urls.
        /// </returns>
        public IEnumerable<string> GetCandidateAutodiscoverUrls(string emailAddress)
        {
            // The email address is checked but never used; every user gets the same candidates.
            AssertionHelper.NotNull(emailAddress, nameof(emailAddress));

            return autodiscoverUrls;
        }
    }
}
