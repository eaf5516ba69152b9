using JetBrains.Annotations;
using CaldaVex.Core.Collaboration.Connectors.CustomPreferences;
using CaldaVex.Core.Common.Data;

namespace CaldaVex.Core.Collaboration.Connectors.Dock
{
    /// <summary>
    ///     Defines the interface for a dock structure reader-writer factory.
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public interface IDockStructureReaderWriterFactory<TDockStructure>
    {
        /// <summary>
        ///     Creates a dock structure reader.
        /// </summary>
        /// <returns>
        ///     A newly-created dock structure reader instance.
        /// </returns>
        [NotNull]
        IReader<IReadableCustomPreferencesEnvironment, TDockStructure> CreateReader();

        /// <summary>
        ///     Creates a dock structure writer.
        /// </summary>
        /// <returns>
        ///     A newly-created dock structure writer instance.
        /// </returns>
        [NotNull]
        IWriter<IWritableCustomPreferencesEnvironment, TDockStructure> CreateWriter();

        /// <summary>
        ///     Creates a dock structure converter.
        /// </summary>
        /// <returns>
        ///     A newly-created dock structure converter instance.
        /// </returns>
        IDockStructureConverter<TDockStructure> CreateDockStructureConverter();     
    }
}
