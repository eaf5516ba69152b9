/*
 * Persists a dock layout of folders, groups, filters and contacts as one custom preferences label
 * named "DockStructure". The repository strategy for that label is created once in the constructor
 * and reused by every get and set. Loading fetches the label and returns an empty structure for a
 * null or empty value. Otherwise it asks the reader whether the label can be read, reads it, and
 * maps each data item to its model type. Saving maps model items to data objects, has the writer
 * serialize them into a fresh label, and then stores that label. Reader and writer failures are
 * rethrown as preferences load or save exceptions with reason InvalidData.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Preferences;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Preferences.Database;
using CaldaVex.Core.Ucma.Preferences.Database.Labels;
using CaldaVex.Core.Ucma.Preferences.Database.V28;

namespace CaldaVex.Core.Ucma.Preferences
{
    /// <summary>
    /// A class which implements <see cref="IDockStructureProvider"/> by loading and savign the dock structure via reading and
    /// writing from a preferences label.
    /// </summary>
    internal sealed class PreferencesLabelDockStructureProvider : IDockStructureProvider
    {
        private const string DockStructureLabelName = "DockStructure";

        private readonly ICustomPreferencesLabelFactory customPreferencesLabelFactory;
        /// <summary>
        /// Bound to DockStructureLabelName in the constructor and shared by GetDockStructureAsync
        /// and SetDockStructureAsync.
        /// </summary>
        private readonly IRepositoryStrategy<ICustomPreferencesLabel> preferencesLabelRepositoryStrategy;
        private readonly IReader<ICustomPreferencesLabel, IDockStructureDso> dockStructureReader;
        private readonly IWriter<ICustomPreferencesLabel, IDockStructureDso> dockStructureWriter;

        public PreferencesLabelDockStructureProvider(ICustomPreferencesLabelRepositoryStrategyFactory customPreferencesLabelRepositoryStrategyFactory,
            ICustomPreferencesLabelFactory customPreferencesLabelFactory, IReader<ICustomPreferencesLabel, IDockStructureDso> dockStructureReader,
            IWriter<ICustomPreferencesLabel, IDockStructureDso> dockStructureWriter)
        {
            AssertionHelper.NotNull(customPreferencesLabelRepositoryStrategyFactory, nameof(customPreferencesLabelRepositoryStrategyFactory));
            AssertionHelper.NotNull(customPreferencesLabelFactory, nameof(customPreferencesLabelFactory));
            AssertionHelper.NotNull(dockStructureReader, nameof(dockStructureReader));
            AssertionHelper.NotNull(dockStructureWriter, nameof(dockStructureWriter));
            this.dockStructureReader = dockStructureReader;
            this.dockStructureWriter = dockStructureWriter;
            // The strategy is built here once rather than per call, so every get and set on this
            // instance targets the same label.
            this.preferencesLabelRepositoryStrategy = customPreferencesLabelRepositoryStrategyFactory.CreateStrategy(DockStructureLabelName);
            this.customPreferencesLabelFactory = customPreferencesLabelFactory;
        }

        public async Task<IDockStructure> GetDockStructureAsync(bool forceLatest)
        {
            var dockStructureCustomPreferencesLabel = await preferencesLabelRepositoryStrategy.GetAsync(forceLatest);
            var dockStructureCustomPreferencesLabelValue = dockStructureCustomPreferencesLabel.Value;
            // Null and empty values both give an empty structure without consulting the reader, so
            // a label that was never saved loads without error; the log only tells the two cases
            // apart.
            if (string.IsNullOrEmpty(dockStructureCustomPreferencesLabel.Value))
            {
                Logger.Verbose("Returning empty dock structure as the loaded label value is '{0}'.", dockStructureCustomPreferencesLabelValue == null ? "<none>" : "<empty>");
                return new DockStructure(Enumerable.Empty<DockStructureFolderNode>(), Enumerable.Empty<DockStructureGroup>(),
                    Enumerable.Empty<DockStructureFilter>(), Enumerable.Empty<DockStructureContact>());
            }

            Logger.Verbose("Determining whether loaded label value of length '{0}' is readable using reader '{1}'.",
                dockStructureCustomPreferencesLabel.Value.Length, dockStructureReader);
            // Readability is checked before reading, so unreadable data produces a load exception
            // listing the rejected operations instead of failing partway through ReadAsync.
            ReadableStatus readableStatus = await dockStructureReader.IsReadableAsync(dockStructureCustomPreferencesLabel);
            if (!readableStatus.IsReadable)
            {
                // Only the first rejection that carries an exception becomes the inner exception;
                // all rejections appear in the message text. If none carries one, the inner
                // exception is null and the "See the inner exception" suffix is left out.
                var exception = readableStatus.RejectedOperations.OfType<ReadOperationRejectionWithError>()
                    .Select(readOperationRejectionWithException => readOperationRejectionWithException.Exception).FirstOrDefault();
                throw new PreferencesLoadException("Failed to load dock structure as the preferences label could not be read due to '" +
                        string.Join(", ", readableStatus.RejectedOperations) +
                        "'." + (exception == null ? string.Empty : "See the inner exception for details."), exception, PreferencesOperationFailureReason.InvalidData);
            }

            try
            {
                Logger.Verbose("Continuing reading loaded label value of length '{0}' as the data has been determined to be readable using reader '{1}' with status '{2}'.",
                    dockStructureCustomPreferencesLabel.Value.Length, dockStructureReader, readableStatus);
                var readResult = await dockStructureReader.ReadAsync(dockStructureCustomPreferencesLabel);
                IDockStructureDso dockStructureDso = readResult.Data;
                // Count() enumerates each sequence for logging; the mappings below enumerate the
                // same sequences again.
                Logger.Verbose("Processing dock structure data of '{0}' folders, '{1}' contacts, '{2}' groups, and '{3}' filters from data read result '{4}'.",
                    dockStructureDso.Folders.Count(), dockStructureDso.Contacts.Count(), dockStructureDso.Groups.Count(), dockStructureDso.Filters.Count(), readResult);
                // ToList runs each mapping here, inside the try block, rather than later when the
                // caller enumerates the returned structure.
                var contacts = dockStructureDso.Contacts
                    .Select(dso => new DockStructureContact(dso.Id, dso.ParentFolderId)).ToList();

                var filters = dockStructureDso.Filters
                    .Select(dso => new DockStructureFilter(dso.Id, dso.ParentFolderId)).ToList();

                // Folders carry a name and an expanded flag in addition to the id and parent id
                // shared with the other item kinds.
                var folders = dockStructureDso.Folders
                    .Select(dso => new DockStructureFolderNode(dso.Name, dso.Id, dso.ParentFolderId, dso.Expanded)).ToList();

                var groups = dockStructureDso.Groups
                    .Select(dso => new DockStructureGroup(dso.Id, dso.ParentFolderId)).ToList();

                // The constructor takes folders, groups, filters, contacts in that order, which
                // differs from the order of the mappings above.
                return new DockStructure(folders, groups, filters, contacts);
            }
            catch (DataReadException<DockStructureDataFailureReason> e)
            {
                throw new PreferencesLoadException(
                    $"Failed to load the dock structure from the preferences label as the reader '{this.dockStructureReader}' determined that it could read with state '{readableStatus}' but encountered an error during reading. See the exception for details.",
                    e, PreferencesOperationFailureReason.InvalidData);
            }
        }

        public async Task SetDockStructureAsync(IDockStructure dockStructure)
        {
            AssertionHelper.NotNull(dockStructure, nameof(dockStructure));
            try
            {
                // These LINQ queries are deferred: the model sequences are read when the DSO
                // constructor or the writer enumerates them, not at this line.
                var contacts = from contact in dockStructure.Contacts
                               select new DockStructureContactDso(contact.Id, contact.ParentFolderId);

                var filters = from filter in dockStructure.Filters
                              select new DockStructureFilterDso(filter.Id, filter.ParentFolderId);

                var folders = from folder in dockStructure.Folders
                              select new DockStructureFolderNodeDso(folder.Name, folder.Id, folder.ParentFolderId, folder.Expanded);

                var groups = from @group in dockStructure.Groups
                             select new DockStructureGroupDso(@group.Id, @group.ParentFolderId);
                var dockStructureDso = new DockStructureDso(folders, groups, filters, contacts);
                Logger.Verbose("Saving dock structure by serializing using writer '{0}' and saving to preferences repository '{1}'.", dockStructureWriter, preferencesLabelRepositoryStrategy);
                // The writer fills a fresh label before SetAsync stores it, so the stored label
                // holds the serialized structure and keeps nothing from any earlier value.
                var dockStructurePreferencesLabel = customPreferencesLabelFactory.CreateLabel();
                await dockStructureWriter.WriteAsync(dockStructurePreferencesLabel, dockStructureDso);
                await preferencesLabelRepositoryStrategy.SetAsync(dockStructurePreferencesLabel);
            }
            catch (DataWriteException<DockStructureDataFailureReason> e)
            {
                throw new PreferencesSaveException("Failed to set the dock structure as the data could not be written to the preferences label. See the inner exception for details.", e,
                    PreferencesOperationFailureReason.InvalidData);
            }
        }
    }
}
