/*
 * Persisted per-chat Apple mode for version 2.5, holding only None, All and Alert, under its own
 * contract namespace.
 */
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V25
{
    [DataContract(Namespace = "http://schemas.chatvendor.example/mobile/v2/5/repository")]
    public enum AppleCustomNotificationModeDso
    {
        [EnumMember]
        None,

        [EnumMember]
        All,

        [EnumMember]
        Alert
    }
}
