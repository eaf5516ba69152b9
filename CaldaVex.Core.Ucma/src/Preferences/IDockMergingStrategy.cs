/*
 * Loads a merged dock structure, and merges a given structure before saving it.
 */
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Model.Preferences;

namespace CaldaVex.Core.Ucma.Preferences
{
    internal interface IDockMergingStrategy
    {
        Task<IDockStructure> LoadMergedDockAsync(bool forceLatest);
        Task MergeAndSaveDockAsync(IDockStructure structure);
    }
}
