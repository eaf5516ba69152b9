/*
 * Serializable record of one private chat's custom notification preference, shaped like the group
 * record but holding private option objects for its toast and sound settings; each property is a
 * data member of the v17.1 repository contract.
 */
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V171
{
    [DataContract(Namespace = "http://schemas.vendor.example/web/v17/1/repository")]
    public sealed class V171WebCustomPrivateNotificationPreferenceDso : IV171WebCustomNotificationPreferenceDso
    {
        [DataMember]
        public bool IsEnabled
        {
            get;
            set;
        }

        [DataMember]
        public string ChatId
        {
            get;
            set;
        }

        [DataMember]
        public V171WebCustomPrivateNotificationOptionsDso ToastNotificationOptions
        {
            get;
            set;
        }

        [DataMember]
        public V171WebCustomPrivateNotificationOptionsDso SoundNotificationOptions
        {
            get;
            set;
        }
    }
}
