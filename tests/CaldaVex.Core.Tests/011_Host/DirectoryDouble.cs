namespace CaldaVex.Core.Tests.Host
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using CaldaVex.Core.Common.ActiveDirectory;
    using CaldaVex.Core.Common.Identity;

    /// <summary>
    ///     The Active Directory the claims transformation asks, at the seams the host hands it (topology provider,
    ///     SID provider, the searcher under the SIP address retriever): users of one local forest by UPN, each with a
    ///     SID and a SIP address. Mono cannot ask a directory with the host's own classes yet.
    /// </summary>
    internal sealed class DirectoryDouble : IActiveDirectoryTopologyProvider, ISidProvider, IActiveDirectorySearcher
    {
        private readonly Dictionary<string, KeyValuePair<string, string>> users = new Dictionary<string, KeyValuePair<string, string>>(StringComparer.OrdinalIgnoreCase);

        public void Add(string sipAddress)
        {
            users.Add(sipAddress.Substring(4), new KeyValuePair<string, string>("S-1-5-21-7-" + users.Count, sipAddress));
        }

        public string GetDomainDnsName(string domainName) => domainName;

        public bool IsUpnDomainMemberOfLocalForest(string upnDomainName) => true;

        public Task<string> GetSidAsync(string userPrincipalName)
        {
            return users.ContainsKey(userPrincipalName) ? Task.FromResult(users[userPrincipalName].Key)
                : throw new WindowsAccountResolutionException("No account '" + userPrincipalName + "'.", WindowsAccountResolutionFailureReason.AccountDoesNotExist);
        }

        public Task<string> GetSidAsync(string domainName, string accountName) => GetSidAsync(accountName + "@" + domainName);

        public Task<string> GetStringPropertyAsync(string searchFilter, string propertyName)
        {
            return Task.FromResult(users.Values.Where(user => searchFilter.Contains(user.Key)).Select(user => user.Value).FirstOrDefault());
        }

        public Task<ActiveDirectorySearchResponse> SearchAsync(string searchFilter, IEnumerable<string> propertyNames) => throw new NotSupportedException();

        public Task<ActiveDirectorySearchResponse> SearchAsync(string searchFilter, IEnumerable<string> propertyNames, IActiveDirectorySearchLimitCriteria limitCriteria) => throw new NotSupportedException();

        public Task<ActiveDirectorySearchResponse> SearchAsync(ActiveDirectorySearchContext searchContext) => throw new NotSupportedException();
    }
}
