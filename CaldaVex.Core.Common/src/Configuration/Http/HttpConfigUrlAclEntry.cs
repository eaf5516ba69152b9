using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Configuration.Http
{
    /// <summary>
    /// A URL reservation (URL ACL) of the HTTP Server API: a URL prefix and the security descriptor (SDDL) of the
    /// accounts that may listen on it.
    /// </summary>
    public sealed class HttpConfigUrlAclEntry
    {
        /// <summary>
        /// The host name that stands for the strong wildcard "+" in <see cref="Url"/>.
        /// </summary>
        public const string StrongWildcardHostName = "__strong_wildcard";

        /// <summary>
        /// The host name that stands for the weak wildcard "*" in <see cref="Url"/>.
        /// </summary>
        public const string WeakWildcardHostName = "__weak_wildcard";

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpConfigUrlAclEntry"/> class.
        /// </summary>
        /// <param name="urlPrefix">The URL prefix as the HTTP Server API writes it, e.g. <c>https://+:443/</c>.</param>
        /// <param name="securityDescriptor">The security descriptor in SDDL, e.g. <c>D:(A;;GX;;;S-1-5-20)</c>.</param>
        /// <exception cref="UriFormatException">Thrown when the URL prefix is not a URL.</exception>
        public HttpConfigUrlAclEntry(string urlPrefix, string securityDescriptor)
        {
            AssertionHelper.NotNullOrEmpty(urlPrefix, nameof(urlPrefix));
            AssertionHelper.NotNullOrEmpty(securityDescriptor, nameof(securityDescriptor));

            UrlPrefix = urlPrefix;
            SecurityDescriptor = securityDescriptor;
            Url = new Uri(ReplaceWildcards(urlPrefix));
            SecurityIdentifiers = GetSecurityIdentifiers(securityDescriptor);
        }

        /// <summary>
        /// Gets the URL prefix as the HTTP Server API writes it.
        /// </summary>
        public string UrlPrefix { get; }

        /// <summary>
        /// Gets the URL prefix as a URL, with the wildcard hosts "+" and "*" written as
        /// <see cref="StrongWildcardHostName"/> and <see cref="WeakWildcardHostName"/>.
        /// </summary>
        public Uri Url { get; }

        /// <summary>
        /// Gets the security descriptor in SDDL.
        /// </summary>
        public string SecurityDescriptor { get; }

        /// <summary>
        /// Gets the accounts that the security descriptor's access control entries name.
        /// </summary>
        public IReadOnlyList<SecurityIdentifier> SecurityIdentifiers { get; }

        public override string ToString()
        {
            return string.Format("[URL ACL: URL Prefix='{0}', Security Descriptor='{1}']", UrlPrefix, SecurityDescriptor);
        }

        private static string ReplaceWildcards(string urlPrefix)
        {
            int hostStart = urlPrefix.IndexOf("://", StringComparison.Ordinal);

            if (hostStart < 0 || hostStart + 3 >= urlPrefix.Length)
            {
                return urlPrefix;
            }

            hostStart += 3;

            switch (urlPrefix[hostStart])
            {
                case '+':
                    return urlPrefix.Substring(0, hostStart) + StrongWildcardHostName + urlPrefix.Substring(hostStart + 1);
                case '*':
                    return urlPrefix.Substring(0, hostStart) + WeakWildcardHostName + urlPrefix.Substring(hostStart + 1);
                default:
                    return urlPrefix;
            }
        }

        private static IReadOnlyList<SecurityIdentifier> GetSecurityIdentifiers(string securityDescriptor)
        {
            RawAcl acl = new RawSecurityDescriptor(securityDescriptor).DiscretionaryAcl;

            return acl == null ? new List<SecurityIdentifier>() : acl.OfType<KnownAce>().Select(ace => ace.SecurityIdentifier).ToList();
        }
    }
}
