using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.MultipartyChatParticipants
{
    /// <summary>
    /// Besides reverting every delta, it can revert the delta for a single chat when only that
    /// chat's update failed.
    /// </summary>
    internal interface IMultipartyChatParticipantsDeltaCollection : IRevertableDeltaCollection<IMultipartyChatParticipantsDelta, object>
    {
        /// <summary>
        /// Do a vertical revert of all changes made to the specific <see cref="IMultipartyChatParticipantsDelta"/>
        /// </summary>
        /// <param name="multipartyChatId">The multipartyChatId for which the <see cref="IMultipartyChatParticipantsDelta"/> is stored in the delta collection</param>
        /// <param name="multipartyChatParticipantsUpdate">The <see cref="MultipartyChatParticipantsUpdate"/> list used to reflect the <see cref="Presence"/> </param>
        void Revert(
            string multipartyChatId,
            MultipartyChatParticipantsUpdate multipartyChatParticipantsUpdate);
    }
}
