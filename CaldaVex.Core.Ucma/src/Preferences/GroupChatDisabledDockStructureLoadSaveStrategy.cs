/*
 * Serves the dock structure when group chat is off. Every load returns one shared, already
 * completed task holding an empty dock structure, whatever the value of forceLatest. Saving checks
 * its argument for null and completes at once without storing anything.
 */
namespace CaldaVex.Core.Ucma.Preferences
{
    using System.Linq;
    using System.Threading.Tasks;
    using CaldaVex.Core.Collaboration.Model.Preferences;
    using CaldaVex.Core.Common.Runtime;

    internal sealed class GroupChatDisabledDockStructureLoadSaveStrategy : IDockStructureLoadSaveStrategy
    {
        /// <summary>
        /// Created once per process, so every caller receives the same DockStructure instance with
        /// all four collections empty.
        /// </summary>
        private static readonly Task<IDockStructure> LoadDockStructureResult =
            Task.FromResult<IDockStructure>(
                new DockStructure(
                    Enumerable.Empty<IDockStructureFolderNode>(),
                    Enumerable.Empty<IDockStructureGroup>(),
                    Enumerable.Empty<IDockStructureFilter>(),
                    Enumerable.Empty<IDockStructureContact>()));

        public Task<IDockStructure> LoadDockStructureAsync(bool forceLatest)
        {
            return LoadDockStructureResult;
        }

        public Task SaveDockStructureAsync(IDockStructure dockStructure)
        {
            AssertionHelper.NotNull(dockStructure, "dockStructure");            

            return Task.CompletedTask;
        }
    }
}
