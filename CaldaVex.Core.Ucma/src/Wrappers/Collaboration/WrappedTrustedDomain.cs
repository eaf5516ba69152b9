using CaldaVex.Core.Common.Runtime;
using System;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    /// <summary>
    /// Describes the name of the trusted domain and the trust relationship between the local endpoint and the trusted domain.
    /// </summary>
    public sealed class WrappedTrustedDomain
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedTrustedDomain"/> class.
        /// </summary>
        /// <param name="domainName">The domain name of the trusted domain.</param>
        /// <param name="trustedDomainMode">A value that describes the trust relationship between the local endpoint and the trusted domain.</param>
        /// <exception cref="ArgumentNullException"><paramref name="domainName"/> is <see langword="null" /></exception>
        public WrappedTrustedDomain(string domainName, WrappedTrustedDomainMode trustedDomainMode)
        {
            // An empty domain name is allowed; only null is rejected.
            AssertionHelper.NotNull(domainName, nameof(domainName));

            this.DomainName = domainName;
            this.DomainMode = trustedDomainMode;
        }

        /// <summary>
        /// Gets the domain name of the trusted domain. For example, "contoso.com".
        /// </summary>
        public string DomainName { get; }

        /// <summary>
        /// Gets a <see cref="WrappedTrustedDomainMode"/> value that describes the trust relationship between the local endpoint and the trusted domain.
        /// </summary>
        public WrappedTrustedDomainMode DomainMode { get; }
    }
}
