namespace CaldaVex.Core.Tests.Host
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Configuration;
    using System.Linq;
    using System.Threading.Tasks;

    using CaldaVex.Core.FrontEnd.UserServices;
    using CaldaVex.Core.FrontEnd.Web;
    using CaldaVex.Core.Host.Configuration;
    using CaldaVex.Core.Host.Data.Configuration;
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
    }
}
