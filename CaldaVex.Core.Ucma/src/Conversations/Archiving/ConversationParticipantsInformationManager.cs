/*
 * Builds and caches the display-name-and-email UserInfo records for the local user and for remote
 * conversation participants. The local record is built once, on first request. It first awaits the
 * email resolver, then the display-name resolver, and the resulting task is returned on every
 * later call, even if it faulted. Remote records are fetched per ID from the remote user
 * information provider. They are cached as tasks in a case-insensitive map, so repeated requests
 * for the same ID share one lookup.
 */
namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Collaboration.Model.Messages;
    using Common;
    using Common.Logging;
    using Common.Runtime;
    using Common.Utilities;
    using Infrastructure.Exchange;
    using Infrastructure.Exchange.EmailAddress;
    using Infrastructure.Exchange.Runtime;

    internal sealed class ConversationParticipantsInformationManager : IConversationParticipantsInformationManager
    {
        #region fields

        /// <summary>
        /// Lazy around a Task: the factory runs at most once, so a failed local lookup stays failed
        /// for the life of this object.
        /// </summary>
        private readonly Lazy<Task<UserInfo>> localUserInfo;
        /// <summary>
        /// Keyed case-insensitively, so 'a@x' and 'A@X' share one cached task. No shown code
        /// removes entries.
        /// </summary>
        private readonly Dictionary<string, Task<UserInfo>> remoteUserInfoById;
        private readonly IDependencyResolver<string> localUserDisplayNameResolver;
        private readonly IDependencyResolver<IEmailAddressResolutionResult> localUserEmailResolver;
        private readonly IRemoteUserInformationProvider remoteUserInfoProvider;
       
        #endregion



        #region construction

        public ConversationParticipantsInformationManager(IDependencyResolver<IEmailAddressResolutionResult> localUserEmailResolver, IDependencyResolver<string> localUserDisplayNameResolver, IRemoteUserInformationProvider remoteUserInfoProvider)
        {
            AssertionHelper.NotNull(localUserEmailResolver, "localUserEmailResolver");
            AssertionHelper.NotNull(localUserDisplayNameResolver, "localUserDisplayNameResolver");
            AssertionHelper.NotNull(remoteUserInfoProvider, "remoteUserInfoProvider");

            this.localUserEmailResolver = localUserEmailResolver;
            this.localUserDisplayNameResolver = localUserDisplayNameResolver;
            this.remoteUserInfoProvider = remoteUserInfoProvider;

            this.localUserInfo = new Lazy<Task<UserInfo>>(this.DoGetLocalUserInfoAsync);
            this.remoteUserInfoById = new Dictionary<string, Task<UserInfo>>(StringComparer.OrdinalIgnoreCase);
        }

        #endregion



        #region methods

        
        public Task<UserInfo> GetLocalUserInfoAsync()
        {
            return this.localUserInfo.Value;
        }

        /// <summary>
        /// Starts or reuses a lookup for each ID, waits for all of them, then copies the results
        /// into a new case-insensitive map. Empty input yields an empty map. If any lookup fails,
        /// awaiting WhenAll rethrows and no partial map is returned.
        /// </summary>
        public async Task<IReadOnlyDictionary<string, UserInfo>> GetRemoteUserInfoAsync(IEnumerable<string> remoteUserIds)
        {
            AssertionHelper.NotNull(remoteUserIds, "remoteUserIds");

            // Duplicate IDs, including ones that differ only in case, collapse into one entry: for
            // ['a@x', 'A@X'] the provider is called once and the result has one key.
            Dictionary<string, Task<UserInfo>> tasksById = remoteUserIds.Aggregate(new Dictionary<string, Task<UserInfo>>(StringComparer.OrdinalIgnoreCase), (aggregate, id) =>
            {
                aggregate[id] = this.GetRemoteUserInfoAsync(id);
                return aggregate;
            });

            await Task.WhenAll(tasksById.Values);

            Dictionary<string, UserInfo> result = new Dictionary<string, UserInfo>(StringComparer.OrdinalIgnoreCase);

            foreach (KeyValuePair<string, Task<UserInfo>> pair in tasksById)
            {
                // Reading Result does not block here, because WhenAll has already completed every
                // task.
                result[pair.Key] = pair.Value.Result;
            }

            return result;
        }

        private Task<UserInfo> GetRemoteUserInfoAsync(string remoteUserId)
        {
            if (this.remoteUserInfoById.TryGetValue(remoteUserId, out Task<UserInfo> result))
            {
                return result;
            }

            result = this.remoteUserInfoProvider.GetRemoteUserInfoAsync(remoteUserId);

            this.remoteUserInfoById[remoteUserId] = result;

            return result;
        }

        /// <summary>
        /// The email is awaited and checked before the display name is awaited, so an unresolved
        /// email fails the call without waiting on the name.
        /// </summary>
        private async Task<UserInfo> DoGetLocalUserInfoAsync()
        {
            await this.localUserEmailResolver.Promise;

            IEmailAddressResolutionResult localUserEmailResolutionResult = this.localUserEmailResolver.Dependency;

            // Any result other than a SuccessfulEmailAddressResolutionResult, including null, ends
            // in an InvalidOperationException, which faults the cached task.
            if (!(localUserEmailResolutionResult is SuccessfulEmailAddressResolutionResult successfulResult))
            {
                throw new InvalidOperationException($"Cannot retrive the local user email as the local user email address could not be resolved due to '{localUserEmailResolutionResult}'.");
            }

            string email = successfulResult.EmailAddress;
            await this.localUserDisplayNameResolver.Promise;

            UserInfo info = new UserInfo(this.localUserDisplayNameResolver.Dependency, email);

            Logger.Verbose("Retrieved local user information: '{0}'.", info);

            return info;
        }

        #endregion
    }
}
