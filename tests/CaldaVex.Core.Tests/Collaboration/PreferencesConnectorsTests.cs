using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Connectors.CustomPreferences;
using CaldaVex.Core.Collaboration.Connectors.CustomPreferences.V174;
using CaldaVex.Core.Collaboration.Connectors.Dock;
using CaldaVex.Core.Collaboration.Model.Preferences;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Utilities;
using Xunit;

namespace CaldaVex.Core.Tests.Collaboration
{
    public sealed class PreferencesConnectorsTests : IDisposable
    {
        private readonly string rootDirectory = Path.Combine(Path.GetTempPath(), "cvx-prefs-" + Guid.NewGuid().ToString("N"));
        private readonly ConnectorDouble inner = new ConnectorDouble()
            .On("LogOnAsync", args => Task.FromResult(new LogOnResult("sip:ann@example.org", Enumerable.Empty<IUserMetadata>())));

        public void Dispose()
        {
            if (Directory.Exists(rootDirectory))
            {
                Directory.Delete(rootDirectory, true);
            }
        }

        private FileSystemCustomPreferencesConnector CreateFileConnector()
        {
            return new FileSystemCustomPreferencesConnector(inner.Connector,
                new V174FileSystemCustomPreferencesReaderWriterFactory(rootDirectory, new FileUtilities()));
        }

        [Fact]
        public async Task CustomPreferencesAreWrittenToFilesAndReadBackPerUser()
        {
            using (var connector = CreateFileConnector())
            {
                await connector.LogOnAsync(new ClaimsIdentity(), null);
                await connector.SaveCustomPreferencesAsync(new Dictionary<string, string> { { "theme", "dark" }, { "blank", string.Empty } });

                IDictionary<string, string> loaded = await connector.LoadCustomPreferencesAsync(new[] { "theme", "blank", "missing" }, true);

                // An empty stored value counts as no value, like a missing file.
                Assert.Equal("dark", Assert.Single(loaded, p => p.Key == "theme").Value);
                Assert.Single(loaded);
                Assert.NotEmpty(Directory.GetFiles(rootDirectory, "*", SearchOption.AllDirectories));
            }
        }

        [Fact]
        public async Task KeysWhoseEncodedNameHoldsASlashAreSavedAndReadBack()
        {
            using (var connector = CreateFileConnector())
            {
                await connector.LogOnAsync(new ClaimsIdentity(), null);
                // "ab?" encodes to "YWI/", which ends in a slash; "ab?c" encodes to "YWI/Yw==".
                await connector.SaveCustomPreferencesAsync(new Dictionary<string, string> { { "ab?", "one" }, { "ab?c", "two" } });

                IDictionary<string, string> loaded = await connector.LoadCustomPreferencesAsync(new[] { "ab?", "ab?c" }, true);

                Assert.Equal(new[] { "one", "two" }, new[] { loaded["ab?"], loaded["ab?c"] });
                // A key that could be stored before keeps its file.
                Assert.True(File.Exists(Path.Combine(rootDirectory, "V174", "c2lwOmFubkBleGFtcGxlLm9yZw==", "YWI", "Yw==")));
            }
        }

        [Fact]
        public async Task CustomPreferencesNeedALoggedOnConnector()
        {
            using (var connector = CreateFileConnector())
            {
                await Assert.ThrowsAsync<InvalidOperationException>(() => connector.LoadCustomPreferencesAsync(new[] { "theme" }, true));
            }
        }

        private async Task<DockStructureCustomPreferencesConnector> LogOnDockConnectorAsync()
        {
            // The dock connector decorates the file system connector, and its environments read
            // and write through it, as a session joins them.
            var fileConnector = CreateFileConnector();
            var serializer = new DockStructureSerializer(new JsonSerializationStrategy(DockStructureDsoKnownTypesProvider.GetKnownTypes()));
            var connector = new DockStructureCustomPreferencesConnector(fileConnector, new DockStructureReaderWriterFactory(serializer),
                new ReadableCustomPreferencesEnvironment(fileConnector), new WritableCustomPreferencesEnvironment(fileConnector));
            await connector.LogOnAsync(new ClaimsIdentity(), null);
            return connector;
        }

        [Fact]
        public async Task DockStructureIsKeptAsACustomPreference()
        {
            using (var connector = await LogOnDockConnectorAsync())
            {
                Assert.Null(await connector.LoadDockAsync(true));

                await connector.SaveDockAsync(new DockStructure(
                    new[] { new DockStructureFolderNode("Team", "f1", null, true) },
                    new[] { new DockStructureGroup("g1", "f1") },
                    Enumerable.Empty<IDockStructureFilter>(),
                    new[] { new DockStructureContact("sip:bob@example.org", "f1") }));
            }

            using (var connector = await LogOnDockConnectorAsync())
            {
                IDockStructure dock = await connector.LoadDockAsync(true);

                IDockStructureFolderNode folder = Assert.Single(dock.Folders);
                Assert.Equal(new object[] { "Team", "f1", null, true }, new object[] { folder.Name, folder.Id, folder.ParentFolderId, folder.Expanded });
                Assert.Equal("sip:bob@example.org", Assert.Single(dock.Contacts).Id);
                // Only folders and contacts are stored.
                Assert.Empty(dock.Groups);
            }
        }
    }
}
