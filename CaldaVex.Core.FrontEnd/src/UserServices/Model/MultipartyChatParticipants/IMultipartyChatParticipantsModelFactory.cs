namespace CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChatParticipants
{
    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Users;

    /// <summary>
    /// Contract of <see cref="MultipartyChatParticipantsModelFactory"/>, as its callers use it.
    /// </summary>
    internal interface IMultipartyChatParticipantsModelFactory
    {
        /// <summary>
        /// See <see cref="IMultipartyChatParticipantsModelFactory.CreateMultipartyChatParticipantsModel"/> for more information.
        /// </summary>
        IMultipartyChatParticipantsModel CreateMultipartyChatParticipantsModel(string multipartyChatId, string connectorMultipartyChatId);
    }
}
