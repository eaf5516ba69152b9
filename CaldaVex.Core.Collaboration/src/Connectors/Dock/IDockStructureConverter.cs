using JetBrains.Annotations;
using CaldaVex.Core.Collaboration.Model.Preferences;

namespace CaldaVex.Core.Collaboration.Connectors.Dock
{
    /// <summary>
    ///     Defines the interface for a dock structure converter.
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public interface IDockStructureConverter<TDockStructureDso>
    {
        /// <summary>
        ///     Gets a dock structure from writeable dock structure.
        /// </summary>
        /// <param name="writeableDockStructure">Data needed to convert a dock structure.</param>
        /// <returns>
        ///     The dock structure.
        /// </returns>
        [NotNull]
        IDockStructure GetDockStructure([NotNull] TDockStructureDso writeableDockStructure);

        /// <summary>
        ///     Gets a writeable dock structure from dock structure.
        /// </summary>
        /// <param name="dockStructure">Dock structure data.</param>
        /// <returns>
        ///     A writeable dock structure.
        /// </returns>
        [NotNull]
        TDockStructureDso GetWriteableDockStructure([NotNull] IDockStructure dockStructure);
    }
}
