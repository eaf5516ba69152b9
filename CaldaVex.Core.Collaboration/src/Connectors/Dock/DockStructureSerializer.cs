using System;
using System.Text;
using CaldaVex.Core.Collaboration.Connectors.Dock.RepositoryDsos.V191;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors.Dock
 {
    /// <summary>
    /// Provides methods for serializing and deserializing dock structure instances using an underlying <see cref="ISerializationStrategy"/> that provides specifics about how the serialized data is formatted.
    /// </summary>
    public sealed class DockStructureSerializer : IDockStructureSerializer
    {
        /// <summary>
        /// The <see cref="ISerializationStrategy"/> to use to serialize and deserialize.
        /// </summary>
        private readonly ISerializationStrategy serializationStrategy;

        /// <summary>
        /// Creates a new <see cref="DockStructureSerializer"/> instance.
        /// </summary>
        /// <param name="serializationStrategy">The <see cref="ISerializationStrategy"/> to use to serialize and deserialize.</param>
        /// <exception cref="ArgumentException"><paramref name="serializationStrategy"/> is <c>null</c>.</exception>
        public DockStructureSerializer(ISerializationStrategy serializationStrategy)
        {
            // All formatting is left to the strategy; this class only converts between bytes and
            // text.
            AssertionHelper.NotNull(serializationStrategy, "serializationStrategy");

            this.serializationStrategy = serializationStrategy;
        }

        /// <inheritdoc />
        public string Serialize(DockStructureDso dockStructureDso)
        {
            // The strategy's bytes are decoded as UTF-8, so they must be valid UTF-8 text. Bytes
            // that are not valid UTF-8 would be replaced with substitute characters when decoded.
            byte[] serializedDockStructureDso
                = serializationStrategy.Serialize(dockStructureDso);
            return Encoding.UTF8.GetString(serializedDockStructureDso);
        }

        /// <inheritdoc />
        public DockStructureDso Deserialize(string serializedDockStructureDso)
        {
            // Deserialize reverses Serialize: the text is encoded back to UTF-8 bytes before the
            // strategy reads it.
            byte[] dockStructureBytes
                = Encoding.UTF8.GetBytes(serializedDockStructureDso);
            return serializationStrategy.Deserialize<DockStructureDso>(dockStructureBytes);
        }
    }
}
