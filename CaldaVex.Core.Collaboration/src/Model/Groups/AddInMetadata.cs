/*
 * Wraps a URL as group metadata. Equality is an ordinal, case-sensitive comparison of the URL, and
 * a null URL is allowed.
 */
using System;

namespace CaldaVex.Core.Collaboration.Model.Groups
{
    public sealed class AddInMetadata : IGroupMetadata
    {
        public AddInMetadata(string url)
        {
            Url = url;
        }

        public string Url { get; }

        public bool Equals(IGroupMetadata other)
        {
            AddInMetadata addInMetadata = other as AddInMetadata;
            return addInMetadata != null && String.Equals(Url, addInMetadata.Url, StringComparison.Ordinal);
        }

        public override bool Equals(object obj)
        {
            AddInMetadata addInMetadata = obj as AddInMetadata;
            // Any object that is not an AddInMetadata becomes null here, and the typed Equals
            // rejects null.
            return this.Equals(addInMetadata);
        }

        public override int GetHashCode()
        {
            // A null URL hashes to 0, and two null-URL instances are equal, so they still share a
            // hash.
            return Url?.GetHashCode() ?? 0;
        }

        public override string ToString()
        {
            return $"[Add-in Metadata: URL='{Url ?? "<none>"}']";
        }
    }
}
