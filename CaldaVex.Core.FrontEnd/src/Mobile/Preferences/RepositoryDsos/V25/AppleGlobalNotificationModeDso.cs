/*
 * Persisted Apple global mode for version 2.5. It starts at Group = 1, so 0 matches no member.
 */
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V25
{
    [DataContract(Namespace = "http://schemas.chatvendor.example/mobile/v2/5/repository")]
    public enum AppleGlobalNotificationModeDso
    {
        [EnumMember]
        Group = 1,

        [EnumMember]
        LiveStream,

        [EnumMember]
        Custom
    }
}
