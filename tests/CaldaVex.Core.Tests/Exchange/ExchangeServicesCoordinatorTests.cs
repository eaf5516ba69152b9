using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Infrastructure.Exchange;
using CaldaVex.Core.Infrastructure.Exchange.EmailAddress;
using CaldaVex.Core.Infrastructure.Exchange.Ews;
using CaldaVex.Core.Infrastructure.Exchange.MailboxServices;
using CaldaVex.Core.Infrastructure.Exchange.Runtime;
using CaldaVex.Core.Infrastructure.Exchange.WebService;
using CaldaVex.Core.Tests.FrontEnd;
using Xunit;

namespace CaldaVex.Core.Tests.Exchange
{
    public class ExchangeServicesCoordinatorTests
    {
        [Fact]
        public async Task InitializeIsJoinedWhileItRunsAndOperationsWaitForItsEnd()
        {
            var log = new List<string>();
            var discovery = new TaskCompletionSource<ExchangeServicesUrlResolutionResult>();
            int discoveries = 0;
            var coordinator = new ExchangeServicesCoordinator(
                AutoDouble.Create<IExecutionContext>(log),
                AutoDouble.Create<IDependencyResolver<IEmailAddressResolutionResult>>(log, new Dictionary<string, Func<object[], object>>
                {
                    { "get_Promise", args => Task.CompletedTask },
                    { "get_Dependency", args => new SuccessfulEmailAddressResolutionResult("alice@example.test") }
                }),
                // A second autodiscovery never ends, so a second run cannot complete the shared task.
                AutoDouble.Create<IExchangeServicesUrlProvider>(log, new Dictionary<string, Func<object[], object>>
                {
                    { "GetExchangeServicesUrlAsync", args => ++discoveries == 1 ? discovery.Task : new TaskCompletionSource<ExchangeServicesUrlResolutionResult>().Task }
                }),
                AutoDouble.Create<IWrappedExchangeWebServiceProxy>(log),
                new ExchangeServicesTypeConverter(),
                AutoDouble.Create<IFolderManager>(log),
                AutoDouble.Create<IFolderManager>(log),
                new GuidUniqueIdProvider(),
                AutoDouble.Create<IUserPhotoClient>(log),
                AutoDouble.Create<IExchangeServerVersionResolver>(log),
                AutoDouble.Create<IExchangeHttpClient>(log));

            Task first = coordinator.InitializeAsync();
            await Assert.ThrowsAsync<InvalidOperationException>(() => coordinator.SetUserPhotoAsync(new MemoryStream(), CancellationToken.None));
            Task second = coordinator.InitializeAsync();

            discovery.SetResult(new ExchangeServicesUrlResolutionResult("https://mail.example.test/EWS/Exchange.asmx", null));
            await Task.WhenAll(first, second);
            await coordinator.InitializeAsync();

            Assert.Equal(1, discoveries);
            Assert.Equal(ExchangeServicesCoordinatorState.Initialized, coordinator.State);
            await coordinator.SetUserPhotoAsync(new MemoryStream(), CancellationToken.None);
        }
    }
}
