/*
 * Serializable record of one group chat's custom notification preference: an on/off flag, the
 * chat's identifier, and separate group option objects for toast and sound notifications, each
 * stored as a data member of the v17.1 repository contract.
 */
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V171
{
    [DataContract(Namespace = "http://schemas.vendor.example/web/v17/1/repository")]
    public sealed class V171WebCustomGroupNotificationPreferenceDso : IV171WebCustomNotificationPreferenceDso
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
        public V171WebCustomGroupNotificationOptionsDso ToastNotificationOptions
        {
            get;
            set;
        }

        [DataMember]
        public V171WebCustomGroupNotificationOptionsDso SoundNotificationOptions
        {
            get;
            set;
        }
    }
}
