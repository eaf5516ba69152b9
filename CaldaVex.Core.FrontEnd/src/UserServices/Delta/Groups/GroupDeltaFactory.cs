using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Model.Groups;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Groups
{
    /// <summary>
    /// Factory for group deltas.
    /// </summary>
    internal sealed class GroupDeltaFactory : IGroupDeltaFactory
    {
        /// <summary>
        /// Utilities instance.
        /// </summary>
        private static readonly IGroupDeltaUtilities GroupDeltaUtilities = new GroupDeltaUtilities();

        #region IGroupDeltaFactory Members

        /// <summary>
        /// Creates an <see cref="IGroupDelta"/> for the given <see cref="IGroupModel"/>.
        /// </summary>
        /// <param name="groupModel">Non-<c>null</c>.</param>
        /// <returns>Group delta. Non-<c>null</c>.</returns>
        public IGroupDelta CreateGroupDelta(IGroupModel groupModel)
        {
            AssertionHelper.NotNull(groupModel, "groupModel");

            // A single stateless utilities instance is shared by every delta that this class
            // creates.
            return new GroupDelta(groupModel, GroupDeltaUtilities);
        }

        #endregion
    }
}
