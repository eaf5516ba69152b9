/*
 * Gets and sets the dock structure asynchronously; getting takes the same flag as the other
 * loaders.
 */
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Model.Preferences;

namespace CaldaVex.Core.Ucma.Preferences
{
    internal interface IDockStructureProvider
    {
        Task<IDockStructure> GetDockStructureAsync(bool forceLatest);
        Task SetDockStructureAsync(IDockStructure dockStructure);
    }
}
