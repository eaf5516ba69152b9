using System;
using System.Collections.Generic;

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Infrastructure.Exchange.Autodiscovery
{
    /// <summary>
    /// Provides a concrete implementation of an <see cref="IAutodiscoverUrlProvider"/>.
    /// </summary>
    public sealed class DynamicAutodiscoverUrlProvider : IAutodiscoverUrlProvider
    {
        /// <summary>
        /// Returns a set of autodiscover urls that are candidates for respsonding to autodiscovery
        /// requests.
        /// </summary>
        /// <param name="emailAddress">The email address of the user requesting the candidate Autodiscover Urls.</param>
        /// <returns>
        /// The set of candidate Autodiscover Urls.
        /// </returns>
        /// <remarks>
        /// It is entirely up to the implementation of the provider to determine which Autodiscover
        /// URLs to return. This provider implementation will create the fully qualified Autodiscover
        /// URL using the domain of the user's email address as well as the subdomain 'Autodiscover'.
        /// It will also create the autodiscover URL using the domain of the email address directly.
        /// </remarks>
        public IEnumerable<string> GetCandidateAutodiscoverUrls(string emailAddress)
        {
            AssertionHelper.NotNullOrEmpty(emailAddress, nameof(emailAddress));

            var domain = ExtractDomainFromEmailAddress(emailAddress);

            return EnumerableUtilities.CreateEnumerable(
                $"https://{domain}/autodiscover/autodiscover.svc",
                $"https://autodiscover.{domain}/autodiscover/autodiscover.svc");
        }

        private static string ExtractDomainFromEmailAddress(string emailAddress)
        {
            AssertionHelper.NotNullOrEmpty(emailAddress, nameof(emailAddress));

            var parts = emailAddress.Split(new[] { '@' }, StringSplitOptions.RemoveEmptyEntries);

            if (parts.Length != 2)
            {
                throw new ArgumentException($"The given email address '{emailAddress}' is not a valid email address.", nameof(emailAddress));
            }

            return parts[1];
        }
    }
}
