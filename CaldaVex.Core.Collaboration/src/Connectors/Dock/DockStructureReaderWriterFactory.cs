using CaldaVex.Core.Collaboration.Connectors.Dock.V191;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors.Dock
 {
    /// <summary>
    /// Provides methods for creating <see cref="IReader{TEnvironment,TData}"/> and <see cref="IWriter{TEnvironment,TData}"/> instances related to reading and writing <see cref="V191DockStructure"/> instances.
    /// </summary>
    public sealed class DockStructureReaderWriterFactory
         : IDockStructureReaderWriterFactory<V191DockStructure>
     {
        /// <summary>
        /// The preferences key to use to read and write dock structure preferences.
        /// </summary>
        private const string V191DockStructurePreferencesKey
            = "v191.dockstructure";

        /// <summary>
        /// The <see cref="IDockStructureSerializer"/> that provides serialization for <see cref="V191DockStructure"/> instances.
        /// </summary>
        private readonly IDockStructureSerializer dockStructureSerializer;

        /// <summary>
        /// Creates a new <see cref="DockStructureReaderWriterFactory"/> instance.
        /// </summary>
        /// <param name="dockStructureSerializer">The <see cref="IDockStructureSerializer"/> to use to serialize and deserialize.</param>
        /// <exception cref="ArgumentException"><paramref name="dockStructureSerializer"/> is <c>null</c>.</exception>
        public DockStructureReaderWriterFactory(
            IDockStructureSerializer dockStructureSerializer)
        {
            // A single serializer is shared by the reader and writer this factory creates, so both
            // use the same stored format.
            AssertionHelper.NotNull(
                dockStructureSerializer,
                "dockStructureSerializer");

            this.dockStructureSerializer = dockStructureSerializer;
        }

        /// <inheritdoc />
        public IReader<IReadableCustomPreferencesEnvironment, V191DockStructure>
            CreateReader()
        {
            // The reader and writer are given the same key, so a read finds exactly what a write
            // stored.
            return new V191DockStructureReader(
                V191DockStructurePreferencesKey,
                dockStructureSerializer);
        }

        /// <inheritdoc />
        public IWriter<IWritableCustomPreferencesEnvironment, V191DockStructure>
            CreateWriter()
        {
            // The writer stores under the same key the reader uses.
            return new V191DockStructureWriter(
                V191DockStructurePreferencesKey,
                dockStructureSerializer);
        }

        /// <inheritdoc />
        public IDockStructureConverter<V191DockStructure>
            CreateDockStructureConverter()
        {
            // The converter keeps no state, so a new one per call behaves the same as a shared
            // one.
            return new V191DockStructureConverter();
        }
    }
}
