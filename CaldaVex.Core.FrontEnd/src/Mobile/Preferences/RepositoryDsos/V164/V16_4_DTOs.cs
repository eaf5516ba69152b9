/*
 * Defines the contact, group and package data contracts for this namespace's repository schema.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V164;

/// <summary>
/// Has the same shape as the older contact entry but is bound to this contract namespace.
/// </summary>
[DataContract(Namespace = "http://schemas.vendor.example/mobile/v16/4/repository")]
public sealed class ContactPreferencesDso
{
    [DataMember]
    public string Id { get; set; }

    [DataMember]
    public string Name { get; set; }
}

/// <summary>
/// Serializes a group's id, name and last read id; unlike the older group entry it has no favorite
/// flag.
/// </summary>
[DataContract(Namespace = "http://schemas.vendor.example/mobile/v16/4/repository")]
public sealed class GroupPreferencesDso
{
    [DataMember]
    public string Id { get; set; }

    [DataMember]
    public string Name { get; set; }

    [DataMember]
    public string LastReadId { get; set; }
}

/// <summary>
/// Holds only contact and group entries, because desktop groups travel in DesktopGroupsPackageDso.
/// </summary>
[DataContract(Namespace = "http://schemas.vendor.example/mobile/v16/4/repository")]
public sealed class PreferencesPackageDso
{
    [DataMember]
    public IEnumerable<ContactPreferencesDso> ContactsPreferences { get; set; }

    [DataMember]
    public IEnumerable<GroupPreferencesDso> GroupsPreferences { get; set; }
}
