/*
 * Serialized V25 desktop group with the same two fields as in V2, under the V25 contract namespace
 * and the default contract name.
 */
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V25
{
    [DataContract(Namespace = "http://schemas.example/mobile/v2/5/repository")]
    public sealed class DesktopGroupDso
    {
        [DataMember]
        public string GroupId { get; set; } = default!;

        [DataMember]
        public string? GroupName { get; set; }
    }
}
