/*
 * Looks up the local user's email address through the Active Directory attribute provider and
 * publishes the outcome to the email address publisher as a success or failure result. The
 * publisher is the only output: ResolveLocalUserEmailAddressAsync returns nothing, and callers
 * read the outcome from wherever the publisher exposes it.
 */
namespace CaldaVex.Core.Ucma.Presence
{
    using System.Threading.Tasks;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Ucma.ActiveDirectory;
    using CaldaVex.Core.Ucma.Session;
    using CaldaVex.Core.Infrastructure.Exchange.EmailAddress;

    internal sealed class LocalUserEmailAddressManager : ILocalUserEmailAddressManager
    {
        /// <summary>
        /// The Active Directory user attribute provider to use when retrieving attributes.
        /// </summary>
        private readonly IActiveDirectoryUserAttributeProvider userAttributeProvider;

        /// <summary>
        /// The user email address publisher to use when publishing resolved email addresses.
        /// </summary>
        private readonly IUserEmailAddressPublisher userEmailAddressPublisher;
        
        public LocalUserEmailAddressManager(IActiveDirectoryUserAttributeProvider userAttributeProvider, IUserEmailAddressPublisher userEmailAddressPublisher)
        {
            AssertionHelper.NotNull(userAttributeProvider, "userAttributeProvider");
            AssertionHelper.NotNull(userEmailAddressPublisher, "userEmailAddressPublisher");
            this.userAttributeProvider = userAttributeProvider;
            this.userEmailAddressPublisher = userEmailAddressPublisher;
        }

        /// <summary>
        /// Each path that completes publishes exactly one result. Only
        /// ActiveDirectoryMetadataSearchException is caught; any other exception from the provider
        /// leaves the task faulted and publishes nothing.
        /// </summary>
        public async Task ResolveLocalUserEmailAddressAsync(string userId)
        {
            AssertionHelper.NotNullOrEmpty(userId, "userId");
            try
            {
                Logger.Verbose(
                    "Getting the user metadata for the local user with ID '{0}' as part of resolving the local user email address.",
                    userId);

                // Get the email address for the user ID from Active Directory.
                var emailAddress = await this.userAttributeProvider.GetEmailAddressAsync(userId);
                // A null or empty address is treated like a missing attribute. The same
                // NoEmailAddressMetadataFound reason is published, and the method returns before
                // the success path.
                if (string.IsNullOrEmpty(emailAddress))
                {
                    Logger.Verbose(
                        "Setting the resolved local user email address for user with ID '{0}' to a failed result as no email address metadata was found.",
                        userId);
                    this.userEmailAddressPublisher.EmailAddress = new FailedEmailAddressResolutionResult(
                            EmailAddressResolutionFailureReason.NoEmailAddressMetadataFound);
                    return;
                }

                Logger.Verbose(
                    "Setting the resolved local user email address for user with ID '{0}' to '{1}' as the email address metadata was retrieved.",
                    userId,
                    emailAddress);
                // Only a non-empty address gets here, so a successful result never carries an
                // empty string.
                this.userEmailAddressPublisher.EmailAddress = new SuccessfulEmailAddressResolutionResult(emailAddress);
            }
            catch (ActiveDirectoryMetadataSearchException exception)
            {
                Logger.Error(
                    "Setting the resolved local user email address for user with ID '{0}' to a failed result as retrieving the user metadata failed. See the exception for details.", 
                    exception, 
                    userId);
                // Maps the search failure onto the publisher's reasons. ObjectNotFound means the
                // user has no metadata, so it becomes NoEmailAddressMetadataFound, the same as the
                // empty-address case. Every other search failure reason becomes UnknownError.
                var failureReason = exception.FailureReason == ActiveDirectoryMetadataSearchFailureReason.ObjectNotFound
                    ? EmailAddressResolutionFailureReason.NoEmailAddressMetadataFound
                    : EmailAddressResolutionFailureReason.UnknownError;
                this.userEmailAddressPublisher.EmailAddress = new FailedEmailAddressResolutionResult(failureReason);
            }
        }
    }
}
