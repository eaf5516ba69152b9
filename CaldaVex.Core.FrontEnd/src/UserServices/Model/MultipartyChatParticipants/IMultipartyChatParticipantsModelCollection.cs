namespace CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChatParticipants
{
    using System.Collections.Generic;

    /// <summary>
    /// Contract of <see cref="MultipartyChatParticipantsModelCollection"/>, as its callers use it.
    /// </summary>
    internal interface IMultipartyChatParticipantsModelCollection : IModelCollection<IMultipartyChatParticipantsModel>
    {
        /// <summary>
        /// See <see cref="IMultipartyChatParticipantsModelCollection.AddMultipartyChat"/> for more information.
        /// </summary>
        void AddMultipartyChat(string multipartyChatId, string connectorMultipartyChatId);

        /// <summary>
        /// See <see cref="IMultipartyChatParticipantsModelCollection.IsInMultipartyChat"/> for more information.
        /// </summary>
        bool IsInMultipartyChat(string multipartyChatId, string participantId);

        /// <summary>
        /// See <see cref="IMultipartyChatParticipantsModelCollection.RemoveMultipartyChat"/> for more information.
        /// </summary>
        void RemoveMultipartyChat(string multipartyChatId);

        /// <summary>
        /// See <see cref="IMultipartyChatParticipantsModelCollection.InviteMultipartyChatUsers"/> for more information.
        /// </summary>
        void InviteMultipartyChatUsers(string multipartyChatId, IEnumerable<string> userIds);
    }
}
