/*
 * Serializes a notification settings package made of one global notification mode and a sequence
 * of per-chat overrides.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V210;

[DataContract(Namespace = "http://schemas.vendor.example/mobile/v2/10/repository")]
public sealed class AppleNotificationPreferencesPackageDso
{
    [DataMember]
    public AppleGlobalNotificationModeDso GlobalNotificationMode { get; set; }

    [DataMember]
    public IEnumerable<AppleChatSpecificNotificationPreferenceDso> ChatPreferences { get; set; }
}
