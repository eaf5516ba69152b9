/*
 * Holds a group name as metadata. The name must be non-null and is compared ordinally and
 * case-sensitively.
 */
using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Model.Groups
{
    public sealed class NameMetadata : IGroupMetadata
    {
        public NameMetadata(string name)
        {
            AssertionHelper.NotNull(name, "name");
            Name = name;
        }

        public string Name { get; }

        public bool Equals(IGroupMetadata other)
        {
            NameMetadata nameMetadata = other as NameMetadata;
            return nameMetadata != null && String.Equals(Name, nameMetadata.Name, StringComparison.Ordinal);
        }

        public override bool Equals(object obj)
        {
            NameMetadata nameMetadata = obj as NameMetadata;
            return this.Equals(nameMetadata);
        }

        public override int GetHashCode()
        {
            // No null guard is needed, because the constructor rejects a null name.
            return Name.GetHashCode();
        }

        public override string ToString()
        {
            return $"[Name Metadata: Name='{Name}']";
        }
    }
}
