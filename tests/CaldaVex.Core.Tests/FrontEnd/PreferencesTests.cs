using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Preferences;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.FrontEnd.Compatibility.Connectors;
using CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Tree;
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
