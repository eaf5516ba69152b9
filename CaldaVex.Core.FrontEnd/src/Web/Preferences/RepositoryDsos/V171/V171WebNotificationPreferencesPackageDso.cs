/*
 * Top-level serializable package of v17.1 web notification preferences: a sequence of per-chat
 * custom preferences, typed by the interface that both the group and private records implement,
 * plus global option objects for toast and sound.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V171
{
    [DataContract(Namespace = "http://schemas.vendor.example/web/v17/1/repository")]
    public sealed class V171WebNotificationPreferencesPackageDso
    {
        /// <summary>
        /// Items in this sequence may be group or private preference records, since both implement
        /// this interface.
        /// </summary>
        [DataMember]
        public IEnumerable<IV171WebCustomNotificationPreferenceDso> CustomNotificationPreferences
        {
            get;
            set;
        }

        [DataMember]
        public V171WebGlobalNotificationOptionsDso GlobalToastNotificationOptions
        {
            get;
            set;
        }

        [DataMember]
        public V171WebGlobalNotificationOptionsDso GlobalSoundNotificationOptions
        {
            get;
            set;
        }
    }
}
