/*
 * Loads and saves a whole dock structure asynchronously, with a flag on loading.
 */
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Model.Preferences;

namespace CaldaVex.Core.Ucma.Preferences
{
    public interface IDockStructureLoadSaveStrategy
    {
        Task<IDockStructure> LoadDockStructureAsync(bool forceLatest);
        Task SaveDockStructureAsync(IDockStructure dockStructure);
    }
}
