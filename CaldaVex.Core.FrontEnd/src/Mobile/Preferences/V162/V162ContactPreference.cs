/*
 * Immutable contact preference whose id must be non-null, while its name may be null.
 */
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V162
{
    internal sealed class V162ContactPreference
    {
        public V162ContactPreference(string id, string name)
        {
            AssertionHelper.NotNull(id, nameof(id));

            this.Id = id;
            this.Name = name;
        }

        public string Id { get; }

        public string Name { get; }
    }
}
