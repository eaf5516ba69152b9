/*
 * Persisted per-chat Apple notification mode for repository version 2.10. The DataContract
 * namespace keeps it a separate contract from the other versions. Because EnumMember has no Value
 * set, each member is written by name.
 */
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V210
{
    [DataContract(Namespace = "http://schemas.chatvendor.example/mobile/v2/10/repository")]
    public enum AppleCustomNotificationModeDso
    {
        [EnumMember]
        None,

        [EnumMember]
        All,

        [EnumMember]
        Alert,

        [EnumMember]
        Mentions,

        [EnumMember]
        AlertsAndMentions
    }
}
