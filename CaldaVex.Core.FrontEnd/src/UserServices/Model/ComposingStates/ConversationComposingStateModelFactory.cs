using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.ComposingStates
{
    /// <summary>
    /// A factory that creates models of the users composing messages in a specific conversation.
    /// </summary>
    internal sealed class ConversationComposingStateModelFactory : IConversationComposingStateModelFactory
    {
        /// <summary>
        /// Creates a new conversation composing state model.
        /// </summary>
        /// <param name="modelId">
        /// The unique identifier of the conversation composing state model to create.
        /// </param>
        /// <param name="connectorConversationId">
        /// The connector specific unique identifier of the conversation for which this model represents.
        /// </param>
        /// <param name="connector">
        /// The connector used to communicate with external services.
        /// </param>
        /// <returns>
        /// The newly created conversation composing state model.
        /// </returns>
        public IConversationComposingStateModel CreateConversationComposingStateModel(string modelId, string connectorConversationId, IConnector connector)
        {
            // The checks here match those in the model's constructor, so bad arguments fail before
            // any model is built.
            AssertionHelper.NotNullOrEmpty(modelId, "modelId");
            AssertionHelper.NotNullOrEmpty(connectorConversationId, "connectorConversationId");
            AssertionHelper.NotNull(connector, "connector");

            return new ConversationComposingStateModel(modelId, connectorConversationId, connector);
        }
    }
}
