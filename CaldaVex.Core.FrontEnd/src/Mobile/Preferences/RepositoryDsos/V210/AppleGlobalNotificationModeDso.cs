/*
 * Persisted Apple global notification mode for version 2.10. Numbering starts at Group = 1, so the
 * default value 0 matches no named member.
 */
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V210
{
    [DataContract(Namespace = "http://schemas.chatvendor.example/mobile/v2/10/repository")]
    public enum AppleGlobalNotificationModeDso
    {
        [EnumMember]
        Group = 1,

        [EnumMember]
        LiveStream,

        [EnumMember]
        Custom,

        [EnumMember]
        Mentions,

        [EnumMember]
        LiveStreamAndMentions
    }
}
