/*
 * Persisted per-chat generic mode for version 2.7, holding only None, All and Alert, under its own
 * contract namespace.
 */
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V27
{
    [DataContract(Namespace = "http://schemas.chatvendor.example/mobile/v2/7/repository")]
    public enum GenericCustomNotificationModeDso
    {
        [EnumMember]
        None,

        [EnumMember]
        All,

        [EnumMember]
        Alert
    }
}
