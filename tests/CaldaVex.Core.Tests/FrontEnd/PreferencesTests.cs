using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Collaboration.Model.Preferences;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.FrontEnd.Compatibility.Connectors;
using CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Tree;
using CaldaVex.Core.FrontEnd.Mobile.Preferences;
using CaldaVex.Core.FrontEnd.Mobile.Protocol.Model.Preferences;
using CaldaVex.Core.FrontEnd.Mobile.Preferences.V162;
using CaldaVex.Core.FrontEnd.Mobile.Preferences.V164;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Desktop;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;
using Xunit;

namespace CaldaVex.Core.Tests.FrontEnd
{
    /// <summary>
    /// Preferences are loaded into the dock tree and written back without losing what is stored.
    /// </summary>
    public class PreferencesTests
    {
        private readonly List<string> log = new List<string>();
        private readonly Dictionary<string, Func<object[], object>> handlers = new Dictionary<string, Func<object[], object>>();

        [Fact]
        public async Task AFolderWhoseParentIsMissingIsLoadedUnderTheRoot()
        {
            var folders = new IDockStructureFolderNode[]
            {
                new DockStructureFolderNode("Work", "1", "0", true),
                new DockStructureFolderNode("Child", "3", "2", true),
                new DockStructureFolderNode("Orphan", "2", "9", true)
            };
            handlers["LoadDockAsync"] = args => Task.FromResult<IDockStructure>(new DockStructure(folders,
                Enumerable.Empty<IDockStructureGroup>(), Enumerable.Empty<IDockStructureFilter>(), Enumerable.Empty<IDockStructureContact>()));
            var helper = new ShimPreferencesHelper(AutoDouble.Create<IShimmableConnector>(log, handlers), AutoDouble.Create<IShimConnectorState>(log, handlers));

            var bundle = await helper.LoadPreferencesAsync(new PreferencesLoadOptions(false, false, false, true, false, Enumerable.Empty<string>(), false));

            Assert.Equal(new[] { "Work", "Orphan" }, bundle.Dock.Select(node => node.Name));
            var orphan = Assert.IsType<DynamicInternalNode>(bundle.Dock.Last());
            Assert.Equal("Child", Assert.Single(orphan.Children).Name);
        }

        [Fact]
        public async Task PreferencesThatCannotBeEncodedAreNotSavedOverTheStoredOnes()
        {
            var saved = new List<string>();
            handlers["Encode"] = args => throw new SerializationException("cannot encode");
            handlers["SaveCustomPreferenceAsync"] = args => { saved.Add((string)args[1]); return Task.CompletedTask; };
            var translator = AutoDouble.Create<IRepositoryTranslator>(log, handlers);
            var environment = AutoDouble.Create<IWritableCustomPreferencesEnvironment>(log, handlers);

            await Assert.ThrowsAsync<DataWriteException<WritePreferencesFailureReason>>(() => new V164PreferencesWriter(translator)
                .WriteAsync(environment, new V164PreferencesPackage(new V164ContactPreference[0], new V164GroupPreference[0])));
            await Assert.ThrowsAsync<DataWriteException<WritePreferencesFailureReason>>(() => new V164DesktopGroupsWriter(translator)
                .WriteAsync(environment, new V164DesktopGroupsPackage(new V162DesktopGroup[0])));
            await Assert.ThrowsAsync<DataWriteException<WritePreferencesFailureReason>>(() => new V162PreferencesWriter(translator)
                .WriteAsync(environment, new V162PreferencesPackage(new V162ContactPreference[0], new V162GroupPreference[0], new V162DesktopGroup[0])));
            Assert.Empty(saved);
        }

        [Fact]
        public async Task AV162SaveConflictIsReportedAsAConflictAndARepositoryFailureIsNot()
        {
            var failure = PreferencesOperationFailureReason.Conflict;
            handlers["SaveCustomPreferenceAsync"] = args => throw new PreferencesSaveException("save failed", null, failure);
            var writer = new V162PreferencesWriter(new DataContractJsonRepositoryTranslator());
            var environment = AutoDouble.Create<IWritableCustomPreferencesEnvironment>(log, handlers);
            var package = new V162PreferencesPackage(new V162ContactPreference[0], new V162GroupPreference[0], new V162DesktopGroup[0]);

            var conflict = await Assert.ThrowsAsync<DataWriteException<WritePreferencesFailureReason>>(() => writer.WriteAsync(environment, package));
            failure = PreferencesOperationFailureReason.LocalRepositoryFailure;
            var repositoryFailure = await Assert.ThrowsAsync<DataWriteException<WritePreferencesFailureReason>>(() => writer.WriteAsync(environment, package));

            Assert.Equal(WritePreferencesFailureReason.Conflict, conflict.FailureReason);
            Assert.Equal(WritePreferencesFailureReason.Unknown, repositoryFailure.FailureReason);
        }

        [Fact]
        public async Task AV164DesktopGroupsLoadOfInvalidDataIsReportedAsInvalidDataAndAConflictIsNot()
        {
            var loads = 0;
            var failure = PreferencesOperationFailureReason.InvalidData;
            handlers["LoadCustomPreferenceAsync"] = args => loads++ % 2 == 0 ? Task.FromResult("{}") : throw new PreferencesLoadException("load failed", failure);
            var reader = new V164DesktopGroupsReader(new DataContractJsonRepositoryTranslator());
            var environment = AutoDouble.Create<IReadableCustomPreferencesEnvironment>(log, handlers);

            var invalidData = await Assert.ThrowsAsync<DataReadException<ReadPreferencesFailureReason>>(() => reader.ReadAsync(environment));
            failure = PreferencesOperationFailureReason.Conflict;
            var conflict = await Assert.ThrowsAsync<DataReadException<ReadPreferencesFailureReason>>(() => reader.ReadAsync(environment));

            Assert.Equal(ReadPreferencesFailureReason.InvalidData, invalidData.FailureReason);
            Assert.Equal(ReadPreferencesFailureReason.Unknown, conflict.FailureReason);
        }

        [Fact]
        public async Task AContactListedTwiceInOneAddIsAddedOnceAndSaved()
        {
            var saved = new List<MobilePreferencesPackage>();
            handlers["get_SupportedModalities"] = args => SupportedModalities.InstantMessaging;
            handlers["SchedulePreferencesSave"] = args => { saved.Add((MobilePreferencesPackage)args[0]); return null; };
            var connector = MobileConnector();
            var contact = new ContactPreference("sip:ann@example.com", Enumerable.Empty<IContactMetadata>());

            var added = await connector.AddContactsAsync(new[] { contact, contact }, null);
            var addedAgain = await connector.AddContactsAsync(new[] { contact, contact }, null);

            Assert.Equal("sip:ann@example.com", Assert.Single(added.Values).Key);
            Assert.Equal("sip:ann@example.com", Assert.Single(addedAgain.Errors).Key);
            Assert.Equal("sip:ann@example.com", Assert.Single(Assert.Single(saved).ContactsPreferences).Id);
        }

        [Fact]
        public async Task ARemoveListingAMissingContactTwiceStillRemovesAndSaves()
        {
            var saved = new List<MobilePreferencesPackage>();
            handlers["get_SupportedModalities"] = args => SupportedModalities.InstantMessaging;
            handlers["SchedulePreferencesSave"] = args => { saved.Add((MobilePreferencesPackage)args[0]); return null; };
            var connector = MobileConnector();
            await connector.AddContactsAsync(new[] { new ContactPreference("sip:ann@example.com", Enumerable.Empty<IContactMetadata>()) }, null);

            var removed = await connector.RemoveContactsAsync(new[] { "sip:ann@example.com", "sip:bob@example.com", "sip:bob@example.com" }, null);

            Assert.Equal("sip:ann@example.com", Assert.Single(removed.Values).Key);
            Assert.Equal("sip:bob@example.com", Assert.Single(removed.Errors).Key);
            Assert.Empty(saved.Last().ContactsPreferences);
        }

        [Fact]
        public async Task MarkingOnlyContactsAsReadSucceedsWithoutGroupMessaging()
        {
            handlers["get_SupportedModalities"] = args => SupportedModalities.InstantMessaging;
            var update = new MarkAsReadUpdate("sip:ann@example.com", AutoDouble.Create<IMessageId>(log));

            await MobileConnector().MarkAsReadAsync(new[] { update });

            Assert.Contains(log, call => call.StartsWith("MarkAsReadAsync(", StringComparison.Ordinal));
        }

        [Fact]
        public void AChatModeChangedAfterAFlushIsStillSentWhenTheFlushFails()
        {
            EventHandler<GenericCustomNotificationModeChangedEventArgs> changed = null;
            handlers["add_CustomNotificationModeChanged"] = args => { changed = (EventHandler<GenericCustomNotificationModeChangedEventArgs>)args[0]; return null; };
            var model = AutoDouble.Create<IGenericNotificationPreferencesModel>(log, handlers);
            var delta = new GenericNotificationPreferencesDelta(model);
            changed(model, new GenericCustomNotificationModeChangedEventArgs("sip:ann@example.com"));
            var failed = delta.Flush();

            changed(model, new GenericCustomNotificationModeChangedEventArgs("sip:bob@example.com"));
            delta.Revert(failed);

            Assert.Equal(new[] { "sip:ann@example.com", "sip:bob@example.com" },
                delta.Flush().Cast<GenericCustomNotificationPreferencesUpdate>().Select(update => update.ChatId).OrderBy(chatId => chatId));
        }

        private DynamicMobilePreferencesConnector MobileConnector()
        {
            return new DynamicMobilePreferencesConnector(AutoDouble.Create<IShimmableConnector>(log, handlers),
                AutoDouble.Create<IPreferencesSaver<MobilePreferencesPackage>>(log, handlers),
                AutoDouble.Create<IPreferencesPackageLoader<MobilePreferencesPackage>>(log, handlers), new DefaultAsyncOperationBuffer());
        }

        [Fact]
        public void ADesktopGroupsSynchronizationThatFailsToLoadEndsTheSynchronization()
        {
            handlers["LoadGroupPreferencesAsync"] = args => throw new InvalidOperationException("load failed");
            var model = new DesktopGroupsModel(AutoDouble.Create<ISessionStateModel>(log, handlers),
                AutoDouble.Create<CaldaVex.Core.Collaboration.Connectors.IConnector>(log, handlers),
                AutoDouble.Create<IPreferencesPackageLoader<DesktopGroupsPackage>>(log, handlers),
                AutoDouble.Create<IPreferencesSaver<DesktopGroupsPackage>>(log, handlers));
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new DroppingSynchronizationContext());
            try
            {
                model.Synchronize();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }

            Assert.False(model.IsSynchronizing);
        }

        /// <summary>
        /// Takes the exception that an async void method hands to its context, as the session's task queue does.
        /// </summary>
        private sealed class DroppingSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
            }
        }
    }
}
