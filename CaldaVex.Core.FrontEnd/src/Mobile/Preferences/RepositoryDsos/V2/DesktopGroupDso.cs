/*
 * Serialized V2 desktop group: a required id and an optional name, written under the contract name
 * DesktopGroupDto.
 */
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V2
{
    [DataContract(Namespace = "http://schemas.example/mobile/v2/repository", Name = "DesktopGroupDto")]
    public sealed class DesktopGroupDso
    {
        [DataMember]
        public string GroupId { get; set; } = default!;

        [DataMember]
        public string? GroupName { get; set; }
    }
}
