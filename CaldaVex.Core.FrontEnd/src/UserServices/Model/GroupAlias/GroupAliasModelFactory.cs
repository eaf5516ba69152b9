/*
 * Builds group alias models that all share one connector, one session state model and one alias
 * length limit fixed at construction. The connector and session state must be non-null;
 * aliasMaxLength is passed on without any range check.
 */
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Model.GroupParticipants;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.GroupAlias
{
    #region Class GroupAliasModelFactory

    internal sealed class GroupAliasModelFactory : IGroupAliasModelFactory
    {
        private readonly IConnector connector;
        private readonly ISessionStateModel sessionStateModel;
        private readonly int aliasMaxLength;

        #region - Construction -

        public GroupAliasModelFactory(IConnector connector, ISessionStateModel sessionStateModel, int aliasMaxLength)
        {
            AssertionHelper.NotNull(connector, nameof(connector));
            AssertionHelper.NotNull(sessionStateModel, nameof(sessionStateModel));
            this.connector = connector;
            this.sessionStateModel = sessionStateModel;
            this.aliasMaxLength = aliasMaxLength;
        }

        #endregion

        /// <summary>
        /// Each model gets its own new ActionQueue, so queued alias changes for one group never
        /// share a queue with another group. The participants model must be non-null.
        /// </summary>
        public IGroupAliasModel CreateAliasModel(IGroupParticipantsModel groupParticipantsModel)
        {
            AssertionHelper.NotNull(groupParticipantsModel, nameof(groupParticipantsModel));

            ActionQueue actionQueue = new ActionQueue("Group Alias Changes");
            return new GroupAliasModel(connector, sessionStateModel, groupParticipantsModel, actionQueue, aliasMaxLength);
        }
    }

    #endregion
}
