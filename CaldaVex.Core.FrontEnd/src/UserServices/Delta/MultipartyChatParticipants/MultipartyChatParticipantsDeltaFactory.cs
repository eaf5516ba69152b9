/*
 * Creates a participants delta bound to one given participants model.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Delta.MultipartyChatParticipants
{
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChatParticipants;

    internal class MultipartyChatParticipantsDeltaFactory : IMultipartyChatParticipantsDeltaFactory
    {
        #region IMultipartyChatParticipantsDeltaFactory

        public IMultipartyChatParticipantsDelta CreateMultipartyChatParticipantsDelta(
            IMultipartyChatParticipantsModel multipartyChatParticipantsModel)
        {
            AssertionHelper.NotNull(multipartyChatParticipantsModel, "multipartyChatParticipantsModel");

            // Each call returns a new delta that subscribes to the model's events; disposing it
            // unsubscribes.
            return new MultipartyChatParticipantsDelta(multipartyChatParticipantsModel);
        }

        #endregion
    }
}
