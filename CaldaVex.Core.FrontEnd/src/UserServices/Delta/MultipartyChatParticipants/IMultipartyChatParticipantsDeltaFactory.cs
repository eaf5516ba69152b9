/*
 * Builds an IMultipartyChatParticipantsDelta for one participants model; its Flush,
 * FlushParticipantErrorUpdates and both Revert overloads act for that model.
 */
using CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChatParticipants;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.MultipartyChatParticipants
{
    internal interface IMultipartyChatParticipantsDeltaFactory
    {
        IMultipartyChatParticipantsDelta CreateMultipartyChatParticipantsDelta(IMultipartyChatParticipantsModel multipartyChatParticipantsModel);
    }

}
