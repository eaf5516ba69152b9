using CaldaVex.Core.FrontEnd.UserServices.Model.GroupAlias;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.GroupAlias
{
    /// <summary>
    /// Builds one alias delta per group alias model; the caller disposes it.
    /// </summary>
    internal interface IGroupAliasDeltaFactory
    {
        /// <summary>
        /// Create an <see cref="IGroupAliasDelta"/> from an <see cref="IGroupAliasModel"/>.
        /// </summary>
        /// <param name="groupAliasModel">
        /// The <see cref="IGroupAliasModel"/> to create the delta from.
        /// </param>
        /// <returns>
        /// An instance of an <see cref="IGroupAliasDelta"/>.
        /// </returns>
        IGroupAliasDelta CreateGroupAliasDelta(IGroupAliasModel groupAliasModel);
    }
}
