/*
 * Carries a contact's display name as one contact metadata item.
 */
using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Model.Preferences
{
    public sealed class DisplayNameMetadata : IContactMetadata, IEquatable<IContactMetadata>
    {
        public DisplayNameMetadata(string displayName) 
        {
            AssertionHelper.NotNull(displayName, "displayName");

            DisplayName = displayName;
        }

        public string DisplayName { get; }

        /// <summary>
        /// Equal only to another DisplayNameMetadata whose name matches exactly, ordinal and
        /// case-sensitive; the hash comes from the same name.
        /// </summary>
        public bool Equals(IContactMetadata other) => 
            other is DisplayNameMetadata metadata && DisplayName.Equals(metadata.DisplayName, StringComparison.Ordinal);

        public override bool Equals(object obj) => Equals(obj as IContactMetadata);

        public override int GetHashCode() => DisplayName.GetHashCode();

        public override string ToString() => $"[Display Name Metadata: Display Name='{DisplayName}']";
    }
}
