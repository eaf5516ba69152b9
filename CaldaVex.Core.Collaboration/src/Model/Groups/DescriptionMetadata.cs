/*
 * Holds a description as group metadata. The value may be null, and equality is an ordinal,
 * case-sensitive comparison of the text.
 */
using System;

namespace CaldaVex.Core.Collaboration.Model.Groups
{
    public sealed class DescriptionMetadata : IGroupMetadata
    {
        public DescriptionMetadata(string description)
        {
            Description = description;
        }

        public string Description { get; }

        public bool Equals(IGroupMetadata other)
        {
            DescriptionMetadata descriptionMetadata = other as DescriptionMetadata;
            // String.Equals treats two nulls as equal, so two instances built with null
            // descriptions are equal.
            return descriptionMetadata != null && String.Equals(Description, descriptionMetadata.Description, StringComparison.Ordinal);
        }

        public override bool Equals(object obj)
        {
            DescriptionMetadata descriptionMetadata = obj as DescriptionMetadata;
            return this.Equals(descriptionMetadata);
        }

        public override int GetHashCode()
        {
            // A null description hashes to 0, which matches the null-equals-null rule above.
            return Description?.GetHashCode() ?? 0;
        }

        public override string ToString()
        {
            return $"[Description Metadata: Description='{Description ?? "<none>"}']";
        }
    }
}
