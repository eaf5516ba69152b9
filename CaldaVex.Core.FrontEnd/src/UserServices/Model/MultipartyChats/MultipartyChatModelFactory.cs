/*
 * Builds multiparty chat models for the collection. Each model receives the connector and session
 * state model given to the factory's constructor, plus the per-chat IDs, subject, participants
 * model and active modalities passed by the caller. Every call also creates a new ActionQueue for
 * the model, so no two models share a queue instance.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChats
{
    internal sealed class MultipartyChatModelFactory : IMultipartyChatModelFactory
    {
        private readonly CaldaVex.Core.Collaboration.Connectors.IConnector connector;

        private readonly ISessionStateModel sessionStateModel;

        public MultipartyChatModelFactory(CaldaVex.Core.Collaboration.Connectors.IConnector connector, CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChatParticipants.IMultipartyChatParticipantsModelCollection multipartyChatParticipantsModelCollection, ISessionStateModel sessionStateModel)
        {
            CaldaVex.Core.Common.Runtime.AssertionHelper.NotNull(connector, "connector");
            CaldaVex.Core.Common.Runtime.AssertionHelper.NotNull(multipartyChatParticipantsModelCollection, "multipartyChatParticipantsModelCollection");
            CaldaVex.Core.Common.Runtime.AssertionHelper.NotNull(sessionStateModel, "sessionStateModel");
            this.connector = connector;
            this.sessionStateModel = sessionStateModel;
        }

        public IMultipartyChatModel CreateMultipartyChatModel(string multipartyId, string connectorMultipartyChatId, string subject, CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChatParticipants.IMultipartyChatParticipantsModel multipartyChatParticipantsModel, CaldaVex.Core.Collaboration.Connectors.SupportedChatModalities activeModalities)
        {
            // Both IDs must be non-empty and the participants model non-null; the subject is
            // passed through unchecked and may be null, since the collection turns blank subjects
            // into null.
            CaldaVex.Core.Common.Runtime.AssertionHelper.NotNullOrEmpty(connectorMultipartyChatId, "connectorMultipartyChatId");
            CaldaVex.Core.Common.Runtime.AssertionHelper.NotNullOrEmpty(multipartyId, "multipartyId");
            CaldaVex.Core.Common.Runtime.AssertionHelper.NotNull(multipartyChatParticipantsModel, "multipartyChatParticipantsModel");
            return new MultipartyChatModel(multipartyId, connectorMultipartyChatId, subject, this.connector, multipartyChatParticipantsModel, this.sessionStateModel, activeModalities, new ActionQueue("active modalities changed action queue"));
        }
    }
}
