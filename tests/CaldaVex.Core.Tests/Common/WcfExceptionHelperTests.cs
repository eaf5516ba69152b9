using System;
using System.ServiceModel;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Wcf;
using CaldaVex.Core.Infrastructure.Exchange;
using CaldaVex.Core.Infrastructure.Exchange.MailboxServices;
using Xunit;

namespace CaldaVex.Core.Tests.Common
{
    public sealed class WcfExceptionHelperTests
    {
        [Fact]
        public async Task FaultOfAMissingMailboxEndsAsACredentialsFailureAndATimeoutAsAnInfrastructureOne()
        {
            var converter = new ExchangeServicesTypeConverter();

            var fault = await Assert.ThrowsAsync<WcfRequestException>(() => WcfExceptionHelper.ExecuteAndWrapExceptionsAsync<int>(() => throw new FaultException("No mailbox.", new FaultCode("ErrorNonExistentMailbox"))));
            var timeout = await Assert.ThrowsAsync<WcfRequestException>(() => WcfExceptionHelper.ExecuteAndWrapExceptionsAsync<int>(() => Task.FromException<int>(new TimeoutException())));

            Assert.Equal(ExchangeRequestFailureReason.Credentials, converter.ConvertWcfExceptionToFailureReason(fault));
            Assert.Equal(WcfRequestFailureReason.Timeout, timeout.FailureReason);
            Assert.Equal(ExchangeRequestFailureReason.Infrastructure, converter.ConvertWcfExceptionToFailureReason(timeout));
        }
    }
}
