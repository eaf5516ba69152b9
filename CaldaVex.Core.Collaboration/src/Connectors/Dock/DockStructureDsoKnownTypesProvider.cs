using System;
using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Connectors.Dock.RepositoryDsos.V191;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Collaboration.Connectors.Dock
 {
    /// <summary>
    /// Provides a centralized location for accessing <see cref="DockStructureDso"/> known types.
    /// </summary>
    public static class DockStructureDsoKnownTypesProvider
     {
        /// <summary>
        /// Gets the types that are possible contents of a <see cref="DockStructureDso"/> instance.
        /// </summary>
        /// <returns>An <see cref="IEnumerable{T}"/> in which each element is the type of an instance that could populate the state of a <see cref="DockStructureDso"/> instance.</returns>
        public static IEnumerable<Type> GetKnownTypes()
        {
            // These are the types a serializer may meet inside a dock structure: the root object,
            // its contacts and its folder nodes. A new member type must be added here, or it
            // cannot be serialized or deserialized.
            return EnumerableUtilities.CreateEnumerable(
                typeof(DockStructureDso),
                typeof(DockStructureContactDso),
                typeof(DockStructureFolderNodeDso));
        }
    }
}
