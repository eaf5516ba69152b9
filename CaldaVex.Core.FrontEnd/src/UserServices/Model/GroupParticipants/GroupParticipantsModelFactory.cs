/*
 * Builds a group participants model for a group id, handing it the connector and session state
 * model held since construction plus two newly created action queues, named for participant
 * changes and alias changes.
 */
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.GroupParticipants
{
    /// <summary>
    /// Factory for creating IGroupParticipantsModel objects.
    /// </summary>
    internal sealed class GroupParticipantsModelFactory : IGroupParticipantsModelFactory
    {
        private readonly IConnector /* copied */ connector;
        private readonly ISessionStateModel /* copied */ sessionStateModel;

        /// <summary>
        /// Construct a new GroupParticipantsModelFactory instance.
        /// </summary>
        public GroupParticipantsModelFactory(IConnector /* copied */ connector, ISessionStateModel /* copied */ sessionStateModel)
        {
            // Both checks run before any field is set, so a constructed factory never holds a null
            // dependency.
            AssertionHelper.NotNull(connector, "connector");
            AssertionHelper.NotNull(sessionStateModel, "sessionStateModel");

            this.connector = connector;
            this.sessionStateModel = sessionStateModel;
        }

        /// <inheritdoc />
        public IGroupParticipantsModel /* new */ CreateParticipantsModel(string groupId)
        {
            AssertionHelper.NotNull(groupId, "groupId");

            // Each call creates its own pair of action queues, so no two models share a queue,
            // while every model from this factory shares the same connector and session state
            // model.
            return new GroupParticipantsModel(groupId
                , sessionStateModel
                , connector
                , new ActionQueue("Group Participant Changes")
                , new ActionQueue("Group Alias Changes")
            );
        }
    }
}
