/*
 * Pairs a group identifier with its name; the constructor's groupId argument becomes Id, and both
 * values are checked for null.
 */
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Model.Preferences
{
    public sealed class SaveableGroupPreference
    {
        public SaveableGroupPreference(string groupId, string name) 
        {
            AssertionHelper.NotNull(groupId, "groupId");
            AssertionHelper.NotNull(name, "name");

            Id = groupId;
            Name = name;
        }

        public string Id { get; }

        public string Name { get; }
    }
}
