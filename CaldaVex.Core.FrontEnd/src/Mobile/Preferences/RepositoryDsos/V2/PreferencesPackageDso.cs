/*
 * Serialized V2 root that bundles contact preferences, group preferences and desktop groups.
 * Contacts and groups share the same ChatPreferencesDso shape, and the whole package is written
 * under the contract name PreferencesPackageDto.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V2
{
    [DataContract(Namespace = "http://schemas.example/mobile/v2/repository", Name = "PreferencesPackageDto")]
    public sealed class PreferencesPackageDso
    {
        [DataMember]
        public IEnumerable<ChatPreferencesDso> ContactsPreferences { get; set; } = default!;

        [DataMember]
        public IEnumerable<ChatPreferencesDso> GroupsPreferences { get; set; } = default!;

        [DataMember]
        public IEnumerable<DesktopGroupDso> DesktopGroups { get; set; } = default!;
    }
}
