namespace CaldaVex.Core.FrontEnd.UserServices.Model.Calls
{
    using Collaboration.Connectors;
    using Collaboration.Model;

    /// <summary>
    /// An interface to create an instance of <see cref="CallModel"/>.
    /// </summary>
    internal interface ICallModelFactory
    {
        /// <summary>
        /// Create an instance of <see cref="CallModel"/> for the specified call.
        /// <param name="chatId">The model id of the parent chat of the call.</param>
        /// <param name="connectorChatId">The connector id of the parent chat of the call.</param>
        /// <param name="id">The model id of the call.</param>
        /// <param name="connectorCallId">The connector id of the call.</param>
        /// <param name="chatType">The type of chat the call is in.</param>
        /// <returns>The created call model.</returns>
        ICallModel CreateCallModel(string id, string connectorCallId, string chatId, string connectorChatId, ChatType chatType);
    }
}
