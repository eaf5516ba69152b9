/*
 * Serialized V25 Apple notification package: one global notification mode plus a list of per-chat
 * entries, each keyed by a chat id.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V25
{
    [DataContract(Namespace = "http://schemas.example/mobile/v2/5/repository")]
    public sealed class AppleNotificationPreferencesPackageDso
    {
        [DataMember]
        public AppleGlobalNotificationModeDso GlobalNotificationMode { get; set; } = default!;

        [DataMember]
        public IEnumerable<AppleChatSpecificNotificationPreferenceDso> ChatPreferences { get; set; } = default!;
    }
}
