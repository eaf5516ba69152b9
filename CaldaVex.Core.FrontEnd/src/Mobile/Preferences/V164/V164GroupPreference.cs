/*
 * Immutable V164 group preference holding a group id, a name and the id last read. Only the id is
 * checked for null; the name and the last-read id are stored exactly as given.
 */
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V164
{
    internal sealed class V164GroupPreference
    {
        public V164GroupPreference(string id, string name, string? lastReadId)
        {
            AssertionHelper.NotNull(id, nameof(id));

            Id = id;
            Name = name;
            LastReadId = lastReadId;
        }

        public string Id { get; }

        public string Name { get; }

        public string? LastReadId { get; }
    }
}
