/*
 * Serializes only the desktop group list under its own contract namespace, reusing the entry type
 * from the older namespace.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V162;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V164;

[DataContract(Namespace = "http://schemas.vendor.example/mobile/v16/4/repository")]
public sealed class DesktopGroupsPackageDso
{
    [DataMember] public IEnumerable<DesktopGroupDso> DesktopGroups { get; set; }
}
