/*
 * Serializes a preferences package in which contact and group entries share one entry type,
 * alongside the desktop group list.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V25;

[DataContract(Namespace = "http://schemas.vendor.example/mobile/v2/5/repository")]
public sealed class PreferencesPackageDso
{
    [DataMember] public IEnumerable<ChatPreferencesDso> ContactsPreferences { get; set; }

    [DataMember] public IEnumerable<ChatPreferencesDso> GroupsPreferences { get; set; }

    [DataMember] public IEnumerable<DesktopGroupDso> DesktopGroups { get; set; }
}
