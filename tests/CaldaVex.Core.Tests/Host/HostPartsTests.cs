namespace CaldaVex.Core.Tests.Host
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Configuration;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;

    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Collaboration.Connectors.Throttling;
    using CaldaVex.Core.FrontEnd.UserServices;
    using CaldaVex.Core.Host;
    using CaldaVex.Core.FrontEnd.Web;
    using CaldaVex.Core.Host.Configuration;
    using CaldaVex.Core.Host.Data.Configuration;
    using CaldaVex.Core.Tests.FrontEnd;
    using Xunit;

    public sealed class HostPartsTests
    {
        [Fact]
        public void ConfigurationReadsTheFormatsTheManagementToolWrites()
        {
            var configuration = HostConfiguration.Read(new NameValueCollection
            {
                { "global.service.modules", "mobilechat,privateapi" },
                { "global.supportedmodalities", "InstantMessaging,GroupChat" },
                { "connector.ucma.session.idletimeout", "90" },
                { "global.service.iceservers", "turn:host,user,secret;stun:other,a,b" }
            }, new ConnectionStringSettingsCollection());

            Assert.Equal(new[] { ModuleIdentifier.MobileChat, ModuleIdentifier.PrivateApi }, configuration.Modules);
            Assert.Equal(AdminConfigurableModalities.InstantMessaging | AdminConfigurableModalities.GroupChat, configuration.General.AdminConfigurableModalities);
            Assert.Equal(TimeSpan.FromSeconds(90), configuration.Ucma.IdleSessionTimeout);
            Assert.Equal(new[] { "turn:host", "stun:other" }, configuration.CallRouting.IceServers.Select(s => s.ServerAddress));
            Assert.Throws<ConfigurationErrorsException>(() => HostConfiguration.Read(new NameValueCollection { { "global.message.maxlength", "many" } }, new ConnectionStringSettingsCollection()));
        }

        [Fact]
        public async Task CouplerDecoratorsRefuseAnUploadOverTheConfiguredMaximumSize()
        {
            var general = HostConfiguration.Read(new NameValueCollection
            {
                { "global.filetransfer.upload.maxsize.kb", "1" }, { "global.filetransfer.upload.maxconcurrent", "1" }, { "global.filetransfer.download.maxconcurrent", "1" }
            }, new ConnectionStringSettingsCollection()).General;
            // The UCMA connector reads the content as it uploads it and reports a failed read as a file transfer failure.
            var ucmaConnector = AutoDouble.Create<IShimmableConnector>(new List<string>(), new Dictionary<string, Func<object[], object>>
            {
                ["UploadFileAsync"] = args =>
                {
                    try
                    {
                        ((Stream)args[2]).CopyTo(Stream.Null);
                        return Task.FromResult<FileTransferResponse>(null);
                    }
                    catch (IOException e)
                    {
                        throw new FileTransferException("Cannot read the file.", e, FileTransferFailureReason.Unknown);
                    }
                }
            });
            var connector = Startup.CreateThrottlingDecorators(general).Aggregate(ucmaConnector, (c, decorate) => decorate(c));

            await connector.UploadFileAsync("small.bin", "sip:bob@localhost", new MemoryStream(new byte[1000]));
            var refused = await Assert.ThrowsAsync<OperationThrottledException>(() => connector.UploadFileAsync("large.bin", "sip:bob@localhost", new MemoryStream(new byte[1001])));
            Assert.Equal(ThrottleReason.ContentTooLong, refused.FailureReason);
        }

        [Fact]
        public async Task PoolManagerDeclaresTheOlderSessionOfADeviceADuplicate()
        {
            var device = new WebDeviceIdentifier("device");
            var duplicates = new List<string>();
            using (var poolManager = new LocalPoolManager())
            {
                poolManager.LocalDuplicateSessionDetected += (sender, e) => duplicates.Add(e.SessionId);
                poolManager.Initialize();
                await poolManager.RegisterSessionAsync("old", device, null, DateTimeOffset.UtcNow.AddMinutes(-1));
                await poolManager.RegisterSessionAsync("new", device, null, DateTimeOffset.UtcNow);

                await poolManager.MarkNonPreferredSessionsAsDuplicateAsync(device, null);

                Assert.Equal(new[] { "old" }, duplicates);
                Assert.Equal(1, await poolManager.GetActiveSessionsCountAsync());
            }
        }

        [Fact]
        public async Task PoolManagerKnowsADeviceThatLogsOnAgain()
        {
            var duplicates = new List<string>();
            using (var poolManager = new LocalPoolManager())
            {
                poolManager.LocalDuplicateSessionDetected += (sender, e) => duplicates.Add(e.SessionId);
                poolManager.Initialize();
                await poolManager.RegisterSessionAsync("old", new WebDeviceIdentifier("device"), null, DateTimeOffset.UtcNow.AddMinutes(-1));
                await poolManager.RegisterSessionAsync("new", new WebDeviceIdentifier("device"), null, DateTimeOffset.UtcNow);

                await poolManager.MarkNonPreferredSessionsAsDuplicateAsync(new WebDeviceIdentifier("device"), null);

                Assert.Equal(new[] { "old" }, duplicates);
            }
        }
    }
}
