/*
 * Holds the stored preference for one contact: its identifier and a sequence of contact metadata
 * items.
 */
using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Model.Preferences
{
    public sealed class ContactPreference : IContactPreference, IEquatable<IContactPreference>
    {
        public ContactPreference(string id, IEnumerable<IContactMetadata> metadata)
        {
            AssertionHelper.NotNull(id, "id");
            AssertionHelper.NotNull(metadata, "metadata");

            Id = id;
            Metadata = metadata;
        }

        public string Id { get; }

        public IEnumerable<IContactMetadata> Metadata { get; }

        /// <summary>
        /// Identity is the identifier alone, compared ordinally; metadata is ignored, so two
        /// preferences with the same identifier but different metadata are equal. Any
        /// IContactPreference implementation can match, not only this class.
        /// </summary>
        public bool Equals(IContactPreference other) => other != null && Id.Equals(other.Id, StringComparison.Ordinal);

        public override bool Equals(object obj) => Equals(obj as IContactPreference);

        public override int GetHashCode() => Id.GetHashCode();

        public override string ToString() => $"[Contact Preference: ID='{Id}', Metadata='{string.Join(", ", Metadata)}']";
    }
}
