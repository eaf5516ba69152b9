/*
 * Mutable record of one multiparty chat participant: its state, the optional reason for its latest
 * state change, its active chat modalities and whether its audio is muted. The constructor only
 * copies its four arguments, and every property stays settable, so whoever holds the instance can
 * update it in place instead of replacing it.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChatParticipants
{
    internal sealed class MultipartyChatParticipantModel
    {
        public MultipartyChatParticipantModel(MultipartyChatParticipantState state, System.Nullable<CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty.MultipartyChatParticipantStateChangeReason> lastStateChangeReason, CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty.SupportedChatModalities activeModalities, bool isAudioMuted)
        {
            this.State = state;
            this.LastStateChangeReason = lastStateChangeReason;
            this.ActiveModalities = activeModalities;
            this.IsAudioMuted = isAudioMuted;
        }

        public MultipartyChatParticipantState State { get; set; }

        public System.Nullable<CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty.MultipartyChatParticipantStateChangeReason> LastStateChangeReason { get; set; }

        public CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty.SupportedChatModalities ActiveModalities { get; set; }

        public bool IsAudioMuted { get; set; }
    }
}
