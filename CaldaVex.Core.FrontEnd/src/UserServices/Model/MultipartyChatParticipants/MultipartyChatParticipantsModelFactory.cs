using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChatParticipants
{
    /// <summary>
    /// Provides a factory for creating new <see cref="MultipartyChatParticipantsModel"/> instances.
    /// </summary>
    internal sealed class MultipartyChatParticipantsModelFactory : IMultipartyChatParticipantsModelFactory
    {
        /// <summary>
        /// The connector to use during creation of the participant list model.
        /// </summary>
        private readonly IConnector connector;

        /// <summary>
        /// A <see cref="IUserModel"/> collection.
        /// </summary>
        private readonly IUserModelCollection userModelCollection;

        /// <summary>
        /// Initialises a new instance of <see cref="MultipartyChatParticipantsModelFactory"/> with the specified parameters.
        /// </summary>
        /// <param name="userModelCollection">A <see cref="IUserModelCollection"/> collection.</param>
        /// <param name="connector">The connector to use during creation of the participant list model.</param>
        public MultipartyChatParticipantsModelFactory(IUserModelCollection userModelCollection, IConnector connector)
        {
            // validate
            AssertionHelper.NotNull(userModelCollection, "userModelCollection");
            // Both dependencies are shared by every participants model this factory creates.
            AssertionHelper.NotNull(connector, "connector");

            this.userModelCollection = userModelCollection;
            this.connector = connector;
        }

        /// <summary>
        /// See <see cref="IMultipartyChatParticipantsModelFactory.CreateMultipartyChatParticipantsModel"/> for more information.
        /// </summary>
        public IMultipartyChatParticipantsModel CreateMultipartyChatParticipantsModel(string multipartyChatId, string connectorMultipartyChatId)
        {
            // validate
            AssertionHelper.NotNullOrEmpty(multipartyChatId, "multipartyChatId");

            // Each chat gets its own action queue, named after the chat id so its events can be
            // told apart; connectorMultipartyChatId is not checked here and is passed on as given.
            return new MultipartyChatParticipantsModel(multipartyChatId, connectorMultipartyChatId, connector, userModelCollection, new ActionQueue("multiparty chat participant event queue for '" + multipartyChatId + "'"));
        }
    }
}
