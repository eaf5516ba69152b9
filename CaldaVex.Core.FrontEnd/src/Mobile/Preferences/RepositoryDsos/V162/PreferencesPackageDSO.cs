/*
 * Serializes a whole preferences package of contact, group and desktop group entries as one data
 * contract, each part a sequence of the matching entry type.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V162;

[DataContract(Namespace = "http://schemas.vendor.example/mobile/v16/2/repository")]
public sealed class PreferencesPackageDso
{
    [DataMember] public IEnumerable<ContactPreferencesDso> ContactsPreferences { get; set; }

    [DataMember] public IEnumerable<GroupPreferencesDso> GroupsPreferences { get; set; }

    [DataMember] public IEnumerable<DesktopGroupDso> DesktopGroups { get; set; }
}
