/*
 * Serializes a contact's id and name as a data contract in its folder's repository schema
 * namespace.
 */
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V162;

[DataContract(Namespace = "http://schemas.vendor.example/mobile/v16/2/repository")]
public sealed class ContactPreferencesDso
{
    [DataMember] public string Id { get; set; }

    [DataMember] public string Name { get; set; }
}
