/*
 * Reads a user's phone numbers from an Active Directory attribute provider and turns them into
 * user metadata. The mobile, home, IP and work numbers are each converted into a PhoneNumber
 * tagged with its type, and null numbers are dropped. The numbers that remain are wrapped in one
 * PhoneNumbersMetadata, and the result is empty when none remain. A failed directory search is
 * rethrown as a UserMetadataResolutionException that keeps the search exception as its inner
 * exception.
 */
namespace CaldaVex.Core.Ucma.Presence
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using CaldaVex.Core.Collaboration.Model.Users;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.Ucma.ActiveDirectory;

    /// <summary>
    /// An Active Directory phone numbers user metadata resolver.
    /// </summary>
    internal sealed class ActiveDirectoryPhoneNumbersUserMetadataResolver : IUserMetadataResolver
    {
        /// <summary>
        /// Source of the four phone number attributes; the constructor guarantees it is non-null.
        /// </summary>
        private readonly IActiveDirectoryUserAttributeProvider activeDirectoryUserAttributeProvider;

        public ActiveDirectoryPhoneNumbersUserMetadataResolver(IActiveDirectoryUserAttributeProvider activeDirectoryUserAttributeProvider)
        {
            AssertionHelper.NotNull(activeDirectoryUserAttributeProvider, "activeDirectoryUserAttributeProvider");
            this.activeDirectoryUserAttributeProvider = activeDirectoryUserAttributeProvider;
        }

        public async Task<IEnumerable<IUserMetadata>> GetUserMetadataAsync(string userId)
        {
            // Only null is rejected here, so an empty ID still reaches the provider.
            AssertionHelper.NotNull(userId, "userId");

            ActiveDirectory.PhoneNumbers resolvedActiveDirectoryPhoneNumbers;
            try
            {
                resolvedActiveDirectoryPhoneNumbers = await this.activeDirectoryUserAttributeProvider.GetPhoneNumbersAsync(userId);
            }
            catch (ActiveDirectoryMetadataSearchException adMetadataSearchException)
            {
                // Only the directory search exception is translated; any other exception from the
                // provider propagates unchanged.
                throw new UserMetadataResolutionException(FormattableString.Invariant($"Failed to retrieve user phone numbers metadata for user ID '{userId}' from Active Directory. See the inner exception for details."), adMetadataSearchException);
            }

            Logger.Verbose("Handling completion of Active Directory phone numbers query for user '{0}' by extracting metadata from resolved values '{1}'.", userId, resolvedActiveDirectoryPhoneNumbers);

            // A null attribute becomes null and is filtered out below, while any non-null string,
            // even an empty one, becomes a PhoneNumber.
            var mobilePhoneNumber = ConvertActiveDirectoryPhoneNumberToMetadataPhoneNumber(resolvedActiveDirectoryPhoneNumbers.MobilePhoneNumber, PhoneType.Mobile);
            var homePhoneNumber = ConvertActiveDirectoryPhoneNumberToMetadataPhoneNumber(resolvedActiveDirectoryPhoneNumbers.HomePhoneNumber, PhoneType.Home);
            var ipPhoneNumber = ConvertActiveDirectoryPhoneNumberToMetadataPhoneNumber(resolvedActiveDirectoryPhoneNumbers.IpPhoneNumber, PhoneType.IP);
            var workPhoneNumber = ConvertActiveDirectoryPhoneNumberToMetadataPhoneNumber(resolvedActiveDirectoryPhoneNumbers.WorkPhoneNumber, PhoneType.Work);

            // The order mobile, home, IP, work is kept, so a user with only mobile and work
            // numbers set gets the list [mobile, work].
            var nonNullPhoneNumbers = new[]
            {
                mobilePhoneNumber,
                homePhoneNumber,
                ipPhoneNumber,
                workPhoneNumber
            }.CreateEnumerable().Where(phoneNumber => phoneNumber != null).ToList();

            // Callers get no metadata at all, rather than a PhoneNumbersMetadata holding an empty
            // list.
            return nonNullPhoneNumbers.Any()
                ? new PhoneNumbersMetadata(nonNullPhoneNumbers).ToEnumerable<IUserMetadata>()
                : Enumerable.Empty<IUserMetadata>();
        }

        public override string ToString()
        {
            return $"[Active Directory Phone Numbers Metadata Resolver: Active Directory Attribute Provider='{this.activeDirectoryUserAttributeProvider}']";
        }

        /// <summary>
        /// Returns null for a missing number so the caller can filter every type in one pass.
        /// </summary>
        private static PhoneNumber ConvertActiveDirectoryPhoneNumberToMetadataPhoneNumber(string phoneNumber, PhoneType phoneType)
        {
            return phoneNumber != null
                ? new PhoneNumber(phoneNumber, phoneType)
                : null;
        }
    }
}
