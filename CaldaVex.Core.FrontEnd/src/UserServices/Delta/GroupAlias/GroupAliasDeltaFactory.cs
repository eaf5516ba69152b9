/*
 * Creates a GroupAliasDelta for the given model, giving each delta a new GroupAliasDeltaUtilities
 * instance of its own.
 */
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Model.GroupAlias;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.GroupAlias
{
    internal sealed class GroupAliasDeltaFactory
        : IGroupAliasDeltaFactory
    {
        public IGroupAliasDelta CreateGroupAliasDelta(IGroupAliasModel groupAliasModel)
        {
            AssertionHelper.NotNull(groupAliasModel, "groupAliasModel");

            return new GroupAliasDelta(groupAliasModel, new GroupAliasDeltaUtilities());
        }
    }
}
