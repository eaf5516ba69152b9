/*
 * Loads preferences either as a Task yielding a PreferencesBundle or as a void call. Saving is a
 * Task that takes the same dock, invitation and custom-preference arguments as the void
 * IConnector.SavePreferences.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CaldaVex.Core.FrontEnd.Compatibility.Model;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Tree;

namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim
{
    public interface IShimPreferencesHelper : IShimHelper, IDisposable
    {
        Task<PreferencesBundle> LoadPreferencesAsync(PreferencesLoadOptions preferencesLoadOptions);

        void LoadPreferences(PreferencesLoadOptions loadOptions);

        Task SavePreferencesAsync(ICollection<Node> dock, ICollection<GroupInvitation> invitations, IDictionary<string, string> customPreferences);
    }
}
