/*
 * Persisted per-chat generic mode for version 3.1, which also includes Mentions and
 * AlertsAndMentions. Members are written by name.
 */
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V31
{
    [DataContract(Namespace = "http://schemas.chatvendor.example/mobile/v3/1/repository")]
    public enum GenericCustomNotificationModeDso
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
