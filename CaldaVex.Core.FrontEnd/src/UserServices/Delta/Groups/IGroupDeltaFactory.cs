using CaldaVex.Core.FrontEnd.UserServices.Model.Groups;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Groups
{
    /// <summary>
    /// Builds one delta per group model; the caller disposes it.
    /// </summary>
    internal interface IGroupDeltaFactory
    {
        /// <summary>
        /// Create an <see cref="IGroupDelta"/> from an <see cref="IGroupModel"/>.
        /// </summary>
        /// <param name="groupModel">
        /// The <see cref="IGroupModel"/> to create the delta from.
        /// </param>
        /// <returns>
        /// An instance of an <see cref="IGroupDelta"/>.
        /// </returns>
        IGroupDelta CreateGroupDelta(IGroupModel groupModel);
    }
}
