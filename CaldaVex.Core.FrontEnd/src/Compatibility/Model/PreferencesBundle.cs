/*
 * Bundles the dock tree, the group invitations and free-form string preferences. The constructor
 * keeps the given collection references as they are, so changes made through them show up in the
 * bundle.
 */
using System.Collections.Generic;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Tree;

namespace CaldaVex.Core.FrontEnd.Compatibility.Model;

public sealed class PreferencesBundle
{
    public PreferencesBundle(ICollection<Node> dock, ICollection<GroupInvitation> invitations,
        IDictionary<string, string> customPreferences)
    {
        Dock = dock;
        Invitations = invitations;
        CustomPreferences = customPreferences;
    }

    public IDictionary<string, string> CustomPreferences { get; }

    public ICollection<Node> Dock { get; }

    public ICollection<GroupInvitation> Invitations { get; }
}
