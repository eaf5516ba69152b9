using JetBrains.Annotations;
using CaldaVex.Core.Collaboration.Connectors.Dock.RepositoryDsos.V191;

namespace CaldaVex.Core.Collaboration.Connectors.Dock
{
    /// <summary>
    /// Defines an interface for a dock structure serializer.
    /// </summary>
    public interface IDockStructureSerializer
    {
        /// <summary>
        /// Serializes the dock structure DSO.
        /// </summary>
        /// <param name="dockStructureDso">
        /// The dock structure dso to serialize.
        /// </param>
        /// <returns>
        /// The serialized dock structure.
        /// </returns>
        [NotNull]
        string Serialize([NotNull] DockStructureDso dockStructureDso);

        /// <summary>
        /// Deserializes the serialized dock structure DSO.
        /// </summary>
        /// <param name="serializedDockStructureDso">
        /// The serialized dock structure dso.
        /// </param>
        /// <returns>
        /// The dock structure DSO.
        /// </returns>
        [NotNull]
        DockStructureDso Deserialize([NotNull] string serializedDockStructureDso);
    }
}
