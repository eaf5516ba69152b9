namespace CaldaVex.Core.FrontEnd.UserServices.Model.ComposingStates
{
    using Collaboration.Connectors;

    /// <summary>
    /// A factory for producing <see cref="IConversationComposingStateModel"/> instances.
    internal interface IConversationComposingStateModelFactory
    {
        /// <summary>
        /// Create a <see cref="IConversationComposingStateModel"/>.
        /// <param name="modelId">The id of the conversation to be tracked.</param>
        /// <param name="connectorConversationId">The connector id of the conversation to be tracked.</param>
        /// <param name="connector">Conversation's platform connector.</param>
        /// <returns>A conversation composing state model.</returns>
        IConversationComposingStateModel CreateConversationComposingStateModel(string modelId, string connectorConversationId, IConnector connector);
    }
}
