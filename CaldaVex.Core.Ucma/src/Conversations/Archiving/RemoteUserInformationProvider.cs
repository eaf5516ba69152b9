/*
 * Builds a remote user's display name and email address. It first asks Active Directory for both;
 * a metadata search failure is logged as a warning and then ignored. If the directory gives no
 * email, the email comes from the remote user ID with its first "sip:".Length characters removed.
 * The display name comes from the conversation's display-name provider first, then from the
 * directory, and finally from the email. The public method checks the ID before creating the async
 * worker's task.
 */
namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    using System.Threading.Tasks;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Ucma.ActiveDirectory;

    /// <summary>
    ///     Represents a mechanism to provide information about a remote user at archive start time.
    /// </summary>
    internal sealed class RemoteUserInformationProvider : IRemoteUserInformationProvider
    {
        private readonly IRemoteUserDisplayNameProvider remoteUserDisplayNameProvider;
        private readonly IActiveDirectoryUserAttributeProvider activeDirectoryUserAttributeProvider;

        /// <summary>
        ///     Instantiates a new instance of the <see cref="RemoteUserInformationProvider"/> class.
        /// </summary>
        public RemoteUserInformationProvider(
            IRemoteUserDisplayNameProvider remoteUserDisplayNameProvider,
            IActiveDirectoryUserAttributeProvider activeDirectoryUserAttributeProvider)
        {
            AssertionHelper.NotNull(remoteUserDisplayNameProvider, "remoteUserDisplayNameProvider");
            AssertionHelper.NotNull(activeDirectoryUserAttributeProvider, "activeDirectoryUserAttributeProvider");

            this.remoteUserDisplayNameProvider = remoteUserDisplayNameProvider;
            this.activeDirectoryUserAttributeProvider = activeDirectoryUserAttributeProvider;
        }

        /// <inheritdoc/>
        public Task<UserInfo> GetRemoteUserInfoAsync(string remoteUserId)
        {
            AssertionHelper.NotNullOrEmpty(remoteUserId, "remoteUserId");
            return this.DoGetRemoteUserInfoAsync(remoteUserId);
        }

        private async Task<UserInfo> DoGetRemoteUserInfoAsync(string remoteUserId)
        {
            AssertionHelper.NotNullOrEmpty(remoteUserId, "remoteUserId");

            // This stays null when the directory lookup throws the handled exception or returns
            // null; both fallbacks below depend on that.
            EmailAddressDisplayNamePair activeDirectoryUserMetadata = null;
            try
            {
                activeDirectoryUserMetadata =
                    await this.activeDirectoryUserAttributeProvider.GetDisplayNameAndEmailAddressAsync(remoteUserId);
            }
            catch (ActiveDirectoryMetadataSearchException ex)
            {
                // Only ActiveDirectoryMetadataSearchException is caught; any other exception
                // faults the returned task.
                Logger.Warn(
                    "Failed to retrieve metadata for user '{0}' from Active Directory. See the exception for details.", 
                    ex, 
                    remoteUserId);
            }

            var resolvedRemoteUserEmailAddress = activeDirectoryUserMetadata != null ?
                activeDirectoryUserMetadata.EmailAddress :
                null;
            if (resolvedRemoteUserEmailAddress == null)
            {
                Logger.Verbose(
                    "Remote user email address will be inferred from remote user ID for user '{0}' as no email metadata was retrieved for the user.", 
                    remoteUserId);
            }

            // Four characters are removed without checking the prefix, so "sip:xyz" becomes "xyz";
            // an ID shorter than four characters makes Substring throw.
            var remoteUserEmailAddress =
                resolvedRemoteUserEmailAddress ?? remoteUserId.Substring("sip:".Length);
            // The directory name is passed in only as the fallback; a name from the conversation
            // wins.
            var remoteUserDisplayName = this.GetRemoteUserDisplayNameAsync(
                remoteUserId, 
                activeDirectoryUserMetadata != null ? activeDirectoryUserMetadata.DisplayName : null);
            if (remoteUserDisplayName == null)
            {
                Logger.Verbose(
                    "Using email '{0}' as the user display name for remote user '{1}' since no display name was found for the user.", 
                    remoteUserEmailAddress, 
                    remoteUserId);
            }

            // With no display name from either source, the email also serves as the display name.
            // For example, ID "sip:xyz" with no metadata gives UserInfo("xyz", "xyz"). UserInfo
            // requires both values to be non-empty.
            var remoteUserInfo = new UserInfo(remoteUserDisplayName ?? remoteUserEmailAddress, remoteUserEmailAddress);
            Logger.Verbose(
                "Retrieved remote user information for remote user '{0}': '{1}'.", 
                remoteUserId,
                remoteUserInfo);

            return remoteUserInfo;
        }

        private string GetRemoteUserDisplayNameAsync(string remoteUserId, string availableDisplayName)
        {
            var displayNameFromConversation = this.remoteUserDisplayNameProvider.GetDisplayName(remoteUserId);
            // An empty name from the conversation counts as missing, but the directory name is
            // returned as it is, even when null or empty.
            if (string.IsNullOrEmpty(displayNameFromConversation))
            {
                Logger.Verbose(
                    "Attempting to find display name for remote user '{0}' among available Active Directory metadata as no display name was found from the conversation.", 
                    remoteUserId);

                return availableDisplayName;
            }

            return displayNameFromConversation;
        }
    }
}
