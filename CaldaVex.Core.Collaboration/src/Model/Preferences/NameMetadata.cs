/*
 * Carries a group's name as one group metadata item.
 */
using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Collaboration.Model.Groups;

namespace CaldaVex.Core.Collaboration.Model.Preferences
{
    public sealed class NameMetadata : IGroupMetadata, IEquatable<IGroupMetadata>
    {
        public NameMetadata(string name)
        {
            AssertionHelper.NotNull(name, "name");
            
            Name = name;
        }

        public string Name { get; }

        /// <summary>
        /// Names match only exactly, ordinal and case-sensitive, so "Team" and "team" differ; other
        /// metadata types never match.
        /// </summary>
        public bool Equals(IGroupMetadata other) => other is NameMetadata metadata && Name.Equals(metadata.Name, StringComparison.Ordinal);

        public override bool Equals(object obj) => Equals(obj as IGroupMetadata);

        public override int GetHashCode() => Name.GetHashCode();

        public override string ToString() => $"[Name Metadata: Name='{Name}']";
    }
}
