/*
 * Serializes a desktop group's id and name as a data contract; the desktop groups package in the
 * sibling namespace also uses this class.
 */
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V162;

[DataContract(Namespace = "http://schemas.vendor.example/mobile/v16/2/repository")]
public sealed class DesktopGroupDso
{
    [DataMember] public string GroupId { get; set; }

    [DataMember] public string GroupName { get; set; }
}
