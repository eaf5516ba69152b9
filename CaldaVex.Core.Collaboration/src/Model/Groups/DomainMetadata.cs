/*
 * Holds a domain as group metadata. The value must be non-null at construction and is compared
 * ordinally, so "Example" and "example" are different.
 */
using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Model.Groups
{
    public sealed class DomainMetadata : IGroupMetadata
    {
        public DomainMetadata(string domain)
        {
            AssertionHelper.NotNull(domain, "domain");
            Domain = domain;
        }

        public string Domain { get; }

        public bool Equals(IGroupMetadata other)
        {
            DomainMetadata domainMetadata = other as DomainMetadata;
            // Domain.Equals is called directly on this instance's value, relying on the
            // constructor's non-null check.
            return domainMetadata != null && Domain.Equals(domainMetadata.Domain, StringComparison.Ordinal);
        }

        public override bool Equals(object obj)
        {
            DomainMetadata domainMetadata = obj as DomainMetadata;
            return this.Equals(domainMetadata);
        }

        public override int GetHashCode()
        {
            // The null fallback is never reached, because the constructor rejects null.
            return Domain?.GetHashCode() ?? 0;
        }

        public override string ToString()
        {
            return $"[Domain Metadata: Domain='{Domain ?? "<none>"}']";
        }
    }
}
