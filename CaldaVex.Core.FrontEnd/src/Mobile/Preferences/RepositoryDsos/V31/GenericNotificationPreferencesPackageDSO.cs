/*
 * Serializes a generic notification settings package made of one global mode and a sequence of
 * per-chat overrides.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V31;

[DataContract(Namespace = "http://schemas.vendor.example/mobile/v3/1/repository")]
public sealed class GenericNotificationPreferencesPackageDso
{
    [DataMember]
    public GenericGlobalNotificationModeDso GlobalNotificationMode { get; set; }

    [DataMember]
    public IEnumerable<GenericChatSpecificNotificationPreferenceDso> ChatPreferences { get; set; }
}
