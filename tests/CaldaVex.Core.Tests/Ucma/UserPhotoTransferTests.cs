using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Infrastructure.Exchange.Runtime;
using CaldaVex.Core.Infrastructure.Exchange.Ews;
using CaldaVex.Core.Tests.FrontEnd;
using CaldaVex.Core.Ucma.Presence;
using CaldaVex.Core.Ucma.Session;
using CaldaVex.Core.Ucma.UserPhotos;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using Xunit;

namespace CaldaVex.Core.Tests.Ucma
{
    /// <summary>
    /// Setting the local user's photo, which waits until Exchange has told whether it may be set.
    /// </summary>
    public class UserPhotoTransferTests
    {
        [Fact]
        public async Task AnUploadIsRefusedWhenExchangeCannotBeInitialized()
        {
            var log = new List<string>();
            var handlers = new Dictionary<string, Func<object[], object>>
            {
                { "InitializeAsync", args => Task.FromException(new WrappedExchangeOperationException("No token for Exchange Web Services.")) },
            };
            var resolver = new LocalEndpointResolver<IWrappedLocalEndpoint> { Endpoint = new FakeLocalEndpoint() };
            resolver.NotifyEndpointEstablished();
            var manager = new UserPhotoTransferManager(resolver, AutoDouble.Create<IUserPhotoDownloadStrategy>(log),
                AutoDouble.Create<IExchangeServicesCoordinator>(log, handlers), AutoDouble.Create<IUniqueIdProvider>(log),
                AutoDouble.Create<IPresenceCategoryGenerator>(log), new MaxLimitAsyncOperationBuffer(), true);

            Task task = manager.SetUserPhotoAsync(new MemoryStream(new byte[] { 1 }), CancellationToken.None);

            Assert.Same(task, await Task.WhenAny(task, Task.Delay(5000)));
            await Assert.ThrowsAsync<NotSupportedException>(() => task);
        }
    }
}
