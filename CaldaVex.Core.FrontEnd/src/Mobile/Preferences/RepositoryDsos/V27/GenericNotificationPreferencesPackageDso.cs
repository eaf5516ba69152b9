/*
 * Serialized V27 generic notification package: a global notification mode plus a list of per-chat
 * entries, laid out like the V25 Apple package but using the generic mode types.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V27
{
    [DataContract (Namespace = "http://schemas.example/mobile/v2/7/repository")]
    public sealed class GenericNotificationPreferencesPackageDso
    {
        [DataMember]
        public GenericGlobalNotificationModeDso GlobalNotificationMode { get; set; } = default!;

        [DataMember]
        public IEnumerable<GenericChatSpecificNotificationPreferenceDso> ChatPreferences { get; set; } = default!;
    }
}
