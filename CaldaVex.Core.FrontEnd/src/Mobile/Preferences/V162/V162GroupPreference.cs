/*
 * Immutable group preference holding an id, a name, a favourite flag and a last-read id; only the
 * id is checked for null, so the name and last-read id may be null.
 */
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V162
{
    internal sealed class V162GroupPreference
    {
        public V162GroupPreference(string id, string name, bool isFavorite, string lastReadId)
        {
            AssertionHelper.NotNull(id, nameof(id));

            this.Id = id;
            this.Name = name;
            this.IsFavorite = isFavorite;
            this.LastReadId = lastReadId;
        }

        public string Id { get; }

        public string Name { get; }

        public bool IsFavorite { get;  }

        public string LastReadId { get; }
    }
}
