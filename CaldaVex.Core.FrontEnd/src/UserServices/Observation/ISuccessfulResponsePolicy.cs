/*
 * Reacts to successful responses of five kinds, namely private chat state, group, multiparty chat,
 * multiparty participant and call updates, each through its own Handle overload.
 */
using CaldaVex.Core.FrontEnd.UserServices.Observation.Policies;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Screens;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation
{
    /// <summary>
    /// The Handle overload is picked by the static type of the response argument.
    /// </summary>
    internal interface ISuccessfulResponsePolicy
    {
        void Handle(PrivateChatStateUpdateResponse privateChatStateUpdateResponse);

        void Handle(GroupsUpdatesResponse groupsUpdatesResponse);
        
        void Handle(MultipartyChatsUpdateResponse multipartyChatsUpdateResponse);

        void Handle(MultipartyChatParticipantsUpdateResponse multipartyChatParticipantsUpdateResponse);

        void Handle(CallUpdatedResponse callUpdatedResponse);
    }
}
