namespace CaldaVex.Core.Tests.Host
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Configuration;
    using System.IO;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;

    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Collaboration.Model;
    using CaldaVex.Core.Common.Concurrency.Tap;
    using CaldaVex.Core.Common.Network.Http;
    using CaldaVex.Core.Common.StreamHandling;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.Host;
    using CaldaVex.Core.Host.Configuration;
    using CaldaVex.Core.Infrastructure.Exchange;
    using CaldaVex.Core.Infrastructure.Exchange.Runtime;
    using CaldaVex.Core.Infrastructure.Exchange.WebService;
    using CaldaVex.Core.Tests.FrontEnd;
    using CaldaVex.Core.Ucma;
    using CaldaVex.Core.Ucma.ActiveDirectory;
    using CaldaVex.Core.Ucma.Presence;
    using CaldaVex.Core.Ucma.UserPhotos;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration;
    using CaldaVex.Stubs.Exchange;
    using CaldaVex.Core.Tests.Common;
    using Xunit;

    /// <summary>
    ///     The Exchange calls that build their SOAP by hand, against the Exchange stand-in on a free loopback port with
    ///     the mailboxes of its data file.
    /// </summary>
    public sealed class ExchangeTests : IDisposable
    {
        private static readonly byte[] Jpeg = { 0xFF, 0xD8, 0xFF, 0xE0, 0x00, 0x10, 0x4A, 0x46, 0xFF, 0xD9 };

        private readonly ExchangeStandIn exchange = new ExchangeStandIn(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mailboxes.txt"));

        public ExchangeTests()
        {
            var port = NetworkHttpClientTests.GetFreePort();
            exchange.Start($"http://localhost:{port}");
        }

        public void Dispose() => exchange.Dispose();

        [Fact]
        public async Task AutodiscoveryResolvesTheEwsUrlOfAMailboxAndRefusesAnUnknownUser()
        {
            var configuration = HostConfiguration.Read(new NameValueCollection
            {
                { "connector.ucma.exchange.autodiscovery.enabled", "True" }, { "connector.ucma.exchange.autodiscovery.urls", exchange.AutodiscoverUrl }
            }, new ConnectionStringSettingsCollection());
            var provider = Startup.CreateExchangeServicesUrlProvider(configuration.Ucma);

            var result = await provider.GetExchangeServicesUrlAsync("alice@localhost");
            var failure = await Assert.ThrowsAsync<ExchangeServicesProvisionException>(() => provider.GetExchangeServicesUrlAsync("mallory@localhost"));

            Assert.Equal(exchange.EwsUrl, result.ExchangeServicesUrl);
            Assert.Equal(ExchangeServicesProvisionFailureReason.UserNotExist, failure.FailureReason);
        }

        [Fact]
        public async Task PhotoSetInExchangeIsDownloadedThroughTheTransferManager()
        {
            var exchangeHttpClient = new ExchangeHttpClient(new HttpClient(true, true), new ExchangeWebServicesAuthenticationStrategy(), new AsyncStreamReader());
            var versionResolver = new ExchangeServerVersionResolver(exchangeHttpClient);
            versionResolver.Initialize(exchange.EwsUrl);
            var photoClient = new UserPhotoClient(exchangeHttpClient);
            photoClient.Initialize(exchange.EwsUrl, "alice@localhost");
            var log = new List<string>();
            var strategy = new UserPhotoDownloadStrategy(new UriUserPhotoDownloader(new HttpClient()),
                new ActiveDirectoryUserPhotoDownloader(AutoDouble.Create<IActiveDirectoryUserAttributeProvider>(log), new ImageFormatDetector()),
                new ExchangeUserPhotoDownloader(new HttpClient(true, true)));
            var manager = new UserPhotoTransferManager(AutoDouble.Create<IEndpointResolver<IWrappedLocalEndpoint>>(log), strategy, null, new GuidUniqueIdProvider(),
                AutoDouble.Create<IPresenceCategoryGenerator>(log), new MaxLimitAsyncOperationBuffer(), false);

            var version = await versionResolver.GetVersionAsync();
            await photoClient.SetUserPhotoAsync(new MemoryStream(Jpeg), CancellationToken.None);
            var download = await manager.InitializeUserPhotoDownloadAsync(new ExchangePhotoId("alice@localhost", exchange.EwsUrl, "1"));
            var missing = await Assert.ThrowsAsync<UserPhotoDownloadException>(() => manager.InitializeUserPhotoDownloadAsync(new ExchangePhotoId("bob@localhost", exchange.EwsUrl, "1")));

            var downloaded = new MemoryStream();
            await download.UserPhotoStream.CopyToAsync(downloaded);
            download.NotifyOfCompletion();
            Assert.Equal(new[] { 15, 1 }, new[] { version.MajorVersion, version.MinorVersion });
            Assert.Equal(Jpeg, downloaded.ToArray());
            Assert.Equal("image/jpeg", Assert.IsType<MediaTypeMetadata>(Assert.Single(download.Metadata)).MediaType);
            Assert.Equal(UserPhotoDownloadFailureReason.FileNotFound, missing.FailureReason);
        }
    }
}
