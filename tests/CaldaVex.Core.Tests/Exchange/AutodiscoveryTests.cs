using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Monitoring;
using CaldaVex.Core.Infrastructure.Exchange;
using CaldaVex.Core.Infrastructure.Exchange.Autodiscovery;
using Xunit;

namespace CaldaVex.Core.Tests.Exchange
{
    public class AutodiscoveryTests
    {
        private sealed class FakeAutodiscoverService : IAutodiscoverService
        {
            public readonly Dictionary<string, Func<IUserSettingsResult>> Answers = new Dictionary<string, Func<IUserSettingsResult>>();
            public readonly List<string> Requests = new List<string>();

            public Task<IUserSettingsResult> GetUserSettingsAsync(string emailAddress, string autodiscoverUrl)
            {
                Requests.Add(emailAddress + " " + autodiscoverUrl);
                return Task.FromResult(Answers[emailAddress + " " + autodiscoverUrl]());
            }
        }

        private readonly FakeAutodiscoverService service = new FakeAutodiscoverService();

        private AutodiscoverExchangeServicesUrlProvider CreateProvider()
        {
            return new AutodiscoverExchangeServicesUrlProvider(new DynamicAutodiscoverUrlProvider(), service, EmptyCounter.Counter, EmptyCounter.Counter,
                                                               EmptyCounter.Counter, OperationMonitor.EmptyOperationMonitor);
        }

        private static Func<IUserSettingsResult> Fails(AutodiscoverFailureReason reason)
        {
            return () => throw new AutodiscoverServiceException("failed", null, reason);
        }

        [Fact]
        public async Task ResolutionTriesTheNextCandidateFollowsUrlAndAddressRedirectsAndPrefersTheExternalUrl()
        {
            service.Answers["alice@example.test https://example.test/autodiscover/autodiscover.svc"] = Fails(AutodiscoverFailureReason.RequestFailed);
            service.Answers["alice@example.test https://autodiscover.example.test/autodiscover/autodiscover.svc"] =
                () => new UrlRedirectUserSettingsResult(AutodiscoverErrorCode.RedirectUrl, "moved", "https://mail.example.test/autodiscover/autodiscover.svc");
            service.Answers["alice@example.test https://mail.example.test/autodiscover/autodiscover.svc"] =
                () => new EmailAddressRedirectUserSettingsResult(AutodiscoverErrorCode.RedirectAddress, "moved", "alice@other.test");
            service.Answers["alice@other.test https://other.test/autodiscover/autodiscover.svc"] = () => new UserSettingsResult(new Dictionary<UserSettingName, string>
            {
                { UserSettingName.InternalEwsUrl, "https://internal.other.test/EWS/Exchange.asmx" },
                { UserSettingName.ExternalEwsUrl, "https://external.other.test/EWS/Exchange.asmx" }
            });

            var result = await CreateProvider().GetExchangeServicesUrlAsync("alice@example.test");

            Assert.Equal("https://external.other.test/EWS/Exchange.asmx", result.ExchangeServicesUrl);
            Assert.Equal(4, service.Requests.Count);
        }

        [Fact]
        public async Task SettingsWithoutAnEwsUrlMoveOnToTheNextCandidate()
        {
            service.Answers["alice@example.test https://example.test/autodiscover/autodiscover.svc"] =
                () => new UserSettingsResult(new Dictionary<UserSettingName, string>());
            service.Answers["alice@example.test https://autodiscover.example.test/autodiscover/autodiscover.svc"] = () => new UserSettingsResult(new Dictionary<UserSettingName, string>
            {
                { UserSettingName.InternalEwsUrl, "https://mail.example.test/EWS/Exchange.asmx" }
            });

            var result = await CreateProvider().GetExchangeServicesUrlAsync("alice@example.test");

            Assert.Equal("https://mail.example.test/EWS/Exchange.asmx", result.ExchangeServicesUrl);
            Assert.Equal(2, service.Requests.Count);
        }

        [Fact]
        public async Task InvalidUserEndsResolutionAsUserNotExist()
        {
            service.Answers["bob@example.test https://example.test/autodiscover/autodiscover.svc"] = Fails(AutodiscoverFailureReason.UserInvalid);

            var exception = await Assert.ThrowsAsync<ExchangeServicesProvisionException>(() => CreateProvider().GetExchangeServicesUrlAsync("bob@example.test"));

            Assert.Equal(ExchangeServicesProvisionFailureReason.UserNotExist, exception.FailureReason);
            Assert.Single(service.Requests);
        }

        [Fact]
        public async Task ExhaustedCandidatesEndResolutionAsInfrastructureFailure()
        {
            service.Answers["bob@example.test https://example.test/autodiscover/autodiscover.svc"] = Fails(AutodiscoverFailureReason.RequestFailed);
            service.Answers["bob@example.test https://autodiscover.example.test/autodiscover/autodiscover.svc"] = () => throw new TimeoutException();

            var exception = await Assert.ThrowsAsync<ExchangeServicesProvisionException>(() => CreateProvider().GetExchangeServicesUrlAsync("bob@example.test"));

            Assert.Equal(ExchangeServicesProvisionFailureReason.Infrastructure, exception.FailureReason);
        }

        [Fact]
        public void UserSettingsResponseIsReadIntoTheEwsUrls()
        {
            const string Xml =
                "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><GetUserSettingsResponseMessage xmlns=\"http://schemas.microsoft.com/exchange/2010/Autodiscover\">" +
                "<Response><ErrorCode>NoError</ErrorCode><UserResponses><UserResponse><ErrorCode>NoError</ErrorCode><UserSettings>" +
                "<UserSetting><Name>ExternalEwsUrl</Name><Value>https://mail.example.test/EWS/Exchange.asmx</Value></UserSetting>" +
                "<UserSetting><Name>ActiveDirectoryServer</Name><Value>dc</Value></UserSetting>" +
                "</UserSettings></UserResponse></UserResponses></Response></GetUserSettingsResponseMessage></s:Body></s:Envelope>";

            var response = new AutodiscoverResponseDataConverter().ConvertDataToResponse(new AutodiscoverResponseSerializer().DeserializeResponse(Xml));

            var settings = Assert.IsType<UserSettingAutodiscoverResponse>(response).Settings;
            Assert.Equal("https://mail.example.test/EWS/Exchange.asmx", Assert.Single(settings).Value);
        }

        [Fact]
        public void UserLevelRedirectIsReadAsAFailedResponseWithItsTarget()
        {
            const string Xml =
                "<Response xmlns=\"http://schemas.microsoft.com/exchange/2010/Autodiscover\"><ErrorCode>NoError</ErrorCode><UserResponses><UserResponse>" +
                "<ErrorCode>RedirectAddress</ErrorCode><ErrorMessage>Redirect</ErrorMessage><RedirectTarget>alice@other.test</RedirectTarget>" +
                "</UserResponse></UserResponses></Response>";

            var response = new AutodiscoverResponseDataConverter().ConvertDataToResponse(new AutodiscoverResponseSerializer().DeserializeResponse(Xml));

            var failed = Assert.IsType<FailedAutodiscoverResponse>(response);
            Assert.Equal(AutodiscoverErrorCode.RedirectAddress, failed.ErrorCode);
            Assert.Equal("alice@other.test", failed.RedirectTarget);
        }
    }
}
