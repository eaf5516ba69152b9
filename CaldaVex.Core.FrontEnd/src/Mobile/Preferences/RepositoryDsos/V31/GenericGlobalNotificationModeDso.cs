/*
 * Persisted generic global mode for version 3.1. Its first member is All = 1, where the older
 * global contracts use Group = 1.
 */
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V31
{
    [DataContract(Namespace = "http://schemas.chatvendor.example/mobile/v3/1/repository")]
    public enum GenericGlobalNotificationModeDso
    {
        [EnumMember]
        All = 1,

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
