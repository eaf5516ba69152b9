/*
 * Wraps an IDockStructureProvider so it can serve as the dock load/save strategy. Loads pass the
 * forceLatest flag straight to the provider. Saves reject a null structure and then delegate to
 * the provider.
 */
namespace CaldaVex.Core.Ucma.Preferences
{
    using System.Threading.Tasks;

    using CaldaVex.Core.Collaboration.Model.Preferences;
    using CaldaVex.Core.Common.Runtime;

    internal sealed class DockStructureLoadSaveStrategy : IDockStructureLoadSaveStrategy
    {
        private readonly IDockStructureProvider dockStructureProvider;
        
        public DockStructureLoadSaveStrategy(IDockStructureProvider dockStructureProvider)
        {
            AssertionHelper.NotNull(dockStructureProvider, nameof(dockStructureProvider));

            this.dockStructureProvider = dockStructureProvider;
        }
        
        /// <summary>
        /// Returns the provider's task directly without awaiting it, so any failure surfaces to the
        /// caller when that caller awaits the task.
        /// </summary>
        public Task<IDockStructure> LoadDockStructureAsync(bool forceLatest)
        {
            return this.dockStructureProvider.GetDockStructureAsync(forceLatest);
        }

        public Task SaveDockStructureAsync(IDockStructure dockStructure)
        {
            // A null structure is rejected here, before the provider is called.
            AssertionHelper.NotNull(dockStructure, nameof(dockStructure));
            
            return this.dockStructureProvider.SetDockStructureAsync(dockStructure);
        }
    }
}
