/*
 * Persisted generic global mode for version 2.7. It starts at Group = 1, so 0 matches no member.
 */
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V27
{
    [DataContract(Namespace = "http://schemas.chatvendor.example/mobile/v2/7/repository")]
    public enum GenericGlobalNotificationModeDso
    {
        [EnumMember]
        Group = 1,

        [EnumMember]
        LiveStream,

        [EnumMember]
        Custom
    }
}
