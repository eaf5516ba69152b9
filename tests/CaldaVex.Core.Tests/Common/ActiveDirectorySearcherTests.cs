using System;
using System.Collections.Generic;
using System.DirectoryServices.Protocols;
using System.IO;
using System.Linq;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.ActiveDirectory;
using CaldaVex.Core.Common.Identity;
using CaldaVex.Core.Common.Monitoring;
using CaldaVex.Core.Common.Scheduling.Tasks;
using CaldaVex.Core.Host.Data.Configuration.Ucma;
using ActiveDirectoryConstants = CaldaVex.Core.Host.Data.Configuration.Ucma.ActiveDirectoryConstants;
using CaldaVex.Core.Ucma;
using AutoDouble = CaldaVex.Core.Tests.FrontEnd.AutoDouble;
using CaldaVex.Core.Tests.Ucma;
using CaldaVex.Core.Ucma.ActiveDirectory;
using CaldaVex.Core.Ucma.Identity;
using CaldaVex.Stubs.Ldap;
using Xunit;

namespace CaldaVex.Core.Tests.Common
{
    /// <summary>
    /// The directory jobs through the LDAP classes as the host's platform step builds them, against the directory
    /// stand-in (stubs/Ldap) on a free loopback port.
    /// </summary>
    public sealed class ActiveDirectorySearcherTests : IDisposable
    {
        private static readonly string[] CredentialClaimTypes = { "http://schemas.zalvono.com/identity/claims/username", "http://schemas.zalvono.com/identity/claims/password" };

        private readonly DirectoryServer directory = new DirectoryServer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "directory.ldif"), 0);

        private readonly LdapConnectionFactory ldapConnectionFactory = new LdapConnectionFactory();

        private readonly LocatorFlags anyServer = LdapConnectionFactory.NoLocatorFlags;

        private readonly LdapConnectionActiveDirectorySearcher searcher;

        public ActiveDirectorySearcherTests()
        {
            searcher = new LdapConnectionActiveDirectorySearcher(ldapConnectionFactory, new ScheduledTaskTimerFactory(), TimeSpan.FromMinutes(5),
                OperationMonitor.EmptyOperationMonitor, OperationMonitor.EmptyOperationMonitor, "localhost", directory.Port, TimeSpan.FromSeconds(10), anyServer, "DC=localhost");
        }

        public void Dispose()
        {
            searcher.Dispose();
            directory.Dispose();
        }

        [Theory]
        [InlineData("LOCALHOST\\bob", "Bob-Pa55", "sip:bob@localhost")]
        [InlineData("alice@localhost", "Alice-Pa55", "sip:alice@localhost")]
        public async Task LogOnResolvesUserNameAndPasswordToTheSipAddress(string userName, string password, string sipAddress)
        {
            var identity = await CreateLogOnPipeline().TransformClaimsAsync(Credentials(userName, password));

            Assert.Equal(sipAddress, identity.FindFirst(CaldaVex.Core.Ucma.Identity.ClaimTypes.SipAddress).Value);
        }

        [Fact]
        public async Task AUserNameWithTheDomainsDnsNameGetsItsNetBiosNameAsTheWindowsDomain()
        {
            var transformation = new UserNameToWindowsAccountClaimsTransformation(
                new ActiveDirectoryTopologyProvider(ldapConnectionFactory, "localhost", directory.Port, TimeSpan.FromSeconds(10), anyServer), new UserNameParser(null));

            var identity = await transformation.TransformClaimsAsync(Credentials("localhost\\bob", "Bob-Pa55"));

            Assert.Equal("LOCALHOST", identity.FindFirst(CaldaVex.Core.Ucma.Identity.ClaimTypes.Domain).Value);
        }

        [Fact]
        public async Task LogOnWithAWrongPasswordIsRefused()
        {
            var exception = await Assert.ThrowsAsync<ClaimsTransformationException>(() => CreateLogOnPipeline().TransformClaimsAsync(Credentials("alice@localhost", "Bob-Pa55")));

            Assert.Equal(ClaimsTransformationFailureReason.InvalidCredentials, exception.FailureReason);
        }

        [Fact]
        public async Task AUpnWhoseUserNameIsInvalidIsReportedAsAnInvalidSourceValue()
        {
            var sidProvider = AutoDouble.Create<ISidProvider>(new List<string>(), new Dictionary<string, Func<object[], object>>
            {
                ["GetSidAsync"] = args => throw new WindowsAccountResolutionException("invalid user name", WindowsAccountResolutionFailureReason.InvalidUserName)
            });
            var upn = new ClaimsIdentity(new[] { new Claim(System.Security.Claims.ClaimTypes.Upn, "alice@localhost") });

            var exception = await Assert.ThrowsAsync<ClaimsTransformationException>(() => new UpnToSidClaimsTransformation(sidProvider).TransformClaimsAsync(upn));

            Assert.Equal(ClaimsTransformationFailureReason.InvalidSourceValue, exception.FailureReason);
        }

        [Fact]
        public async Task UserSearchFindsAUserByPartOfTheName()
        {
            var result = await UserSearchTests.CreateManager(searcher).SearchUsersAsync("clar", null, CancellationToken.None);

            var user = result.Values.Values.Single();
            Assert.Equal("sip:carol@localhost", user.Id);
            Assert.Equal("Carol Clark", user.Metadata.OfType<DisplayNameMetadata>().Single().DisplayName);
            Assert.Equal("carol@localhost", user.Metadata.OfType<EmailAddressMetadata>().Single().EmailAddress);
        }

        [Fact]
        public async Task EnabledUsersCountCountsTheSipEnabledUsers()
        {
            var provider = new UcmaEnabledUsersProviderFactory(new ActiveDirectorySearchFilterTemplateTransformer()).CreateEnabledUsersProvider(searcher, ActiveDirectoryConstants.DefaultSearchFilterTemplate);

            Assert.Equal(4, await provider.CountEnabledUsersAsync());
        }

        private static ClaimsIdentity Credentials(string userName, string password)
        {
            return new ClaimsIdentity(new[] { new Claim(CredentialClaimTypes[0], userName), new Claim(CredentialClaimTypes[1], password) });
        }

        /// <summary>
        /// The log-on claims transformations as the UCMA connector factory builds them from the host's identity settings.
        /// </summary>
        private CompositeClaimsTransformation CreateLogOnPipeline()
        {
            var settings = new IdentityInitializationSettings(
                new LdapAuthenticationManager(ldapConnectionFactory, "localhost", directory.Port, TimeSpan.FromSeconds(10), anyServer),
                new ActiveDirectorySipAddressRetriever(searcher, ActiveDirectoryConstants.DefaultSearchFilterTemplate, OperationMonitor.EmptyOperationMonitor, ActiveDirectoryConstants.SipAddressPropertyName),
                new ActiveDirectoryTopologyProvider(ldapConnectionFactory, "localhost", directory.Port, TimeSpan.FromSeconds(10), anyServer),
                new ActiveDirectorySidProvider(searcher))
            {
                DefaultDomainName = "LOCALHOST"
            };

            return new CompositeClaimsTransformation(new ClaimsTransformationPipelineFactory().CreateClaimsTransformationPipeline(CredentialClaimTypes, AuthenticationMode.Local, settings));
        }
    }
}
