using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.ActiveDirectory;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Ucma;
using CaldaVex.Core.Ucma.ActiveDirectory;
using CaldaVex.Core.Ucma.Contacts;
using Xunit;

namespace CaldaVex.Core.Tests.Ucma
{
    /// <summary>
    /// User search as the connector factory composes it: the inferred SIP address searcher and the
    /// Active Directory searcher behind the user search manager.
    /// </summary>
    public class UserSearchTests
    {
        private sealed class FakeDirectory : IActiveDirectorySearcher
        {
            public readonly List<string> Filters = new List<string>();
            public readonly List<ActiveDirectorySearchEntry> Entries = new List<ActiveDirectorySearchEntry>();

            public Task<ActiveDirectorySearchResponse> SearchAsync(string searchFilter, IEnumerable<string> propertyNames)
            {
                Filters.Add(searchFilter);
                return Task.FromResult(new ActiveDirectorySearchResponse(Entries, null));
            }

            public Task<ActiveDirectorySearchResponse> SearchAsync(string searchFilter, IEnumerable<string> propertyNames, IActiveDirectorySearchLimitCriteria limitCriteria) => SearchAsync(searchFilter, propertyNames);

            public Task<ActiveDirectorySearchResponse> SearchAsync(ActiveDirectorySearchContext searchContext) => SearchAsync(searchContext.SearchFilter, searchContext.PropertyNames);

            public Task<string> GetStringPropertyAsync(string searchFilter, string propertyName) => Task.FromResult<string>(null);
        }

        private sealed class FailingSearcher : IUserSearcher
        {
            public Task<IncrementalOperationResult<string, UserSearchResultEntry>> SearchUsersAsync(IUserSearchCriteria userSearchCriteria, IProgress<QueryProgressNotification<string, UserSearchResultEntry>> progressHandler) =>
                Task.FromException<IncrementalOperationResult<string, UserSearchResultEntry>>(new TimeoutException("The directory did not answer."));

            public void Dispose() { }
        }

        private static ActiveDirectorySearchEntry Entry(params string[] nameValuePairs)
        {
            var properties = new List<ActiveDirectorySearchProperty>();
            for (int i = 0; i < nameValuePairs.Length; i += 2)
            {
                properties.Add(new ActiveDirectorySearchProperty(nameValuePairs[i], new[] { new byte[0] }, new[] { nameValuePairs[i + 1] }));
            }

            return new ActiveDirectorySearchEntry("CN=" + nameValuePairs[1], properties);
        }

        internal static UserSearchManager CreateManager(IActiveDirectorySearcher directory)
        {
            IUserSearcher activeDirectoryUserSearcher = new ActiveDirectoryUserSearcher(
                new ActiveDirectoryUserSearchAsyncOperationFactory(new LdapSearchFilterFormatter(), directory),
                new MaxLimitAsyncOperationBuffer());
            return new UserSearchManager(new MaxLimitAsyncOperationBuffer(),
                new SearchUsersAsyncOperationFactory(new UserSearchCriteriaProvider(), new[] { new InferredSipAddressUserSearcher(), activeDirectoryUserSearcher }));
        }

        [Fact]
        public async Task FullNameSearchQueriesFirstAndLastNameAndReturnsDirectoryUsers()
        {
            var directory = new FakeDirectory();
            directory.Entries.Add(Entry("msRTCSIP-PrimaryUserAddress", "sip:Ann.Lee@example.test", "mail", "ann@example.test", "displayname", "Ann de Lee"));

            var result = await CreateManager(directory).SearchUsersAsync("  Ann   de Lee ", null, CancellationToken.None);

            Assert.Contains("(&(givenName=Ann*)(sn=de Lee*))", directory.Filters.Single());
            Assert.Contains("(displayName=Ann de Lee*)", directory.Filters.Single());
            var user = result.Values.Values.Single();
            Assert.Equal("sip:ann.lee@example.test", user.Id);
            Assert.Equal("Ann de Lee", user.Metadata.OfType<DisplayNameMetadata>().Single().DisplayName);
            Assert.Equal("ann@example.test", user.Metadata.OfType<EmailAddressMetadata>().Single().EmailAddress);
        }

        [Fact]
        public async Task SearchTermIsEscapedInTheLdapFilter()
        {
            var directory = new FakeDirectory();

            await CreateManager(directory).SearchUsersAsync("a*(b)\\", null, CancellationToken.None);

            var filter = directory.Filters.Single();
            Assert.Contains("(displayName=a\\2a\\28b\\29\\5c*)", filter);
            Assert.DoesNotContain("a*(b", filter);
        }

        [Fact]
        public async Task EntriesWithoutSipAddressAreLeftOutAndSipTermsAreInferred()
        {
            var directory = new FakeDirectory();
            directory.Entries.Add(Entry("mail", "nosip@example.test", "displayname", "No Sip"));

            var result = await CreateManager(directory).SearchUsersAsync("SIP:Bob@Example.test", null, CancellationToken.None);

            var user = result.Values.Values.Single();
            Assert.Equal("sip:bob@example.test", user.Id);
            Assert.Equal("SIP:Bob@Example.test", user.Metadata.OfType<DisplayNameMetadata>().Single().DisplayName);
        }

        [Fact]
        public async Task SearcherFailingWithAnotherErrorFailsTheSearchInsteadOfLeavingItOpen()
        {
            var manager = new UserSearchManager(new MaxLimitAsyncOperationBuffer(),
                new SearchUsersAsyncOperationFactory(new UserSearchCriteriaProvider(), new IUserSearcher[] { new InferredSipAddressUserSearcher(), new FailingSearcher() }));

            var search = manager.SearchUsersAsync("Ann Lee", null, CancellationToken.None);

            Assert.Same(search, await Task.WhenAny(search, Task.Delay(5000)));
            await Assert.ThrowsAsync<TimeoutException>(() => search);
        }
    }
}
