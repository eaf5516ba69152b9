/*
 * Serializes a group chat's id, name, favorite flag and last read message id as a data contract.
 */
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V162;

[DataContract(Namespace = "http://schemas.vendor.example/mobile/v16/2/repository")]
public sealed class GroupPreferencesDso
{
    [DataMember] public string Id { get; set; }

    [DataMember] public string Name { get; set; }

    [DataMember] public bool IsFavorite { get; set; }

    [DataMember] public string LastReadId { get; set; }
}
