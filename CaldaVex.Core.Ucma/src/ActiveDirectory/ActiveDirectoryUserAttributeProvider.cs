using CaldaVex.Core.Common.ActiveDirectory;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Collaboration.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CaldaVex.Core.Ucma.ActiveDirectory
{
    /// <summary>
    ///     Represents a class that can get user-related attributes in a user's Active Directory entry in an enterprise
    ///     environment in the form of <see cref="Task{TResult}" />s immediately after construction.
    /// </summary>
    internal sealed class ActiveDirectoryUserAttributeProvider : IActiveDirectoryUserAttributeProvider
    {
        /// <summary>
        ///     Gets the prefix that indicates a proxy e-mail address in an enterprise environment using SMTP.
        /// </summary>
        private const string SimpleMailTransferProtocolPrefix = "SMTP:";

        /// <summary>
        ///     The <see cref="IActiveDirectorySearcher" /> used by this user attribute provider.
        /// </summary>
        private readonly IActiveDirectorySearcher activeDirectorySearcher;

        /// <summary>
        ///     The <see cref="IPhoneNumberSanitizer" /> used by this user attribute provider.
        /// </summary>
        private readonly IPhoneNumberSanitizer phoneNumberSanitizer;

        /// <summary>
        ///     Initializes a new instance of the <see cref="ActiveDirectoryUserAttributeProvider" /> class.
        /// </summary>
        /// <param name="activeDirectorySearcher">
        ///     The <see cref="IActiveDirectorySearcher" /> to use to get user attributes from an enterprise environment.
        /// </param>
        /// <param name="phoneNumberSanitizer">
        ///     The <see cref="IPhoneNumberSanitizer" /> to use to sanitize phone numbers as obtained from an enterprise
        ///     environment.
        /// </param>
        public ActiveDirectoryUserAttributeProvider(
            IActiveDirectorySearcher activeDirectorySearcher,
            IPhoneNumberSanitizer phoneNumberSanitizer
        )
        {
            // Both dependencies are checked here, so every later method can use them without null
            // checks.
            AssertionHelper.NotNull(activeDirectorySearcher, nameof(activeDirectorySearcher));
            AssertionHelper.NotNull(phoneNumberSanitizer, nameof(phoneNumberSanitizer));
            this.activeDirectorySearcher = activeDirectorySearcher;
            this.phoneNumberSanitizer = phoneNumberSanitizer;
        }

        /// <summary>
        ///     Gets the email address for the specified user.
        /// </summary>
        /// <param name="userId">The user to get the email address of.</param>
        /// <returns>
        ///     A <see cref="Task{TResult}" /> representing the asynchronous operation that completes successfully when the
        ///     information has been retrieved, and which yields the information itself.
        /// </returns>
        /// <exception cref="ActiveDirectoryMetadataSearchException">
        ///     If information cannot be retrieved due to the metadata search failing or returning no results.
        /// </exception>
        public async Task<string> GetEmailAddressAsync(string userId)
        {
            AssertionHelper.NotNullOrEmpty(userId, nameof(userId));
            // "mail" must be requested alongside "proxyAddresses" because ExtractEmailFromResult
            // falls back to it. Dropping it would turn the fallback into a null result.
            var requestedPropertyNames = EnumerableUtilities.CreateEnumerable("proxyAddresses", "mail");
            var result = await SearchForMetadataAsync(userId, requestedPropertyNames, "email address");
            Logger.Verbose(
                "Handling completion of Active Directory email address search for user '{0}' by extracting values " +
                "from search entry '{1}'.",
                userId,
                result
            );
            return ExtractEmailFromResult(result);
        }

        /// <summary>
        ///     Gets the user photo for the specified user.
        /// </summary>
        /// <param name="userId">The user to get the user photo of.</param>
        /// <returns>
        ///     A <see cref="Task{TResult}" /> representing the asynchronous operation that completes successfully when the
        ///     information has been retrieved, and which yields the information itself.
        /// </returns>
        /// <exception cref="ActiveDirectoryMetadataSearchException">
        ///     If information cannot be retrieved due to the metadata search failing or returning no results.
        /// </exception>
        public async Task<byte[]> GetUserPhotoAsync(string userId)
        {
            AssertionHelper.NotNullOrEmpty(userId, nameof(userId));
            var requestedPropertyNames = EnumerableUtilities.CreateEnumerable("thumbnailPhoto");
            var result = await SearchForMetadataAsync(userId, requestedPropertyNames, "user photo");
            Logger.Verbose(
                "Handling completion of Active Directory user photo search for user '{0}' by extracting values from " +
                "search entry '{1}'.",
                userId,
                result
            );
            // A user without a photo yields null rather than an exception. When several raw values
            // exist, the last one is returned.
            return result.Properties.ContainsKey("thumbnailPhoto")
                ? result.Properties["thumbnailPhoto"].RawValues.LastOrDefault()
                : null;
        }

        /// <summary>
        ///     Gets the display name and email address for the specified user.
        /// </summary>
        /// <param name="userId">The user to get the display name and email address of.</param>
        /// <returns>
        ///     A <see cref="Task{TResult}" /> representing the asynchronous operation that completes successfully when the
        ///     information has been retrieved, and which yields the information itself.
        /// </returns>
        /// <exception cref="ActiveDirectoryMetadataSearchException">
        ///     If information cannot be retrieved due to the metadata search failing or returning no results.
        /// </exception>
        public async Task<EmailAddressDisplayNamePair> GetDisplayNameAndEmailAddressAsync(string userId)
        {
            AssertionHelper.NotNullOrEmpty(userId, nameof(userId));
            // These must include both e-mail attributes used by ExtractEmailFromResult, plus
            // "displayname" for the pair.
            var requestedPropertyNames = EnumerableUtilities.CreateEnumerable("displayname", "proxyAddresses", "mail");
            var result = await SearchForMetadataAsync(userId, requestedPropertyNames, "display name and email address");
            Logger.Verbose(
                "Handling completion of Active Directory display name/email address search for user '{0}' by " +
                "extracting values from search entry '{1}'.",
                userId,
                result
            );
            // The display name may be null if the entry lacks the attribute. Only the search
            // itself raises errors, not missing attributes.
            var displayName = ExtractPropertyFromResult(result, "displayname");
            return new EmailAddressDisplayNamePair(ExtractEmailFromResult(result), displayName);
        }

        /// <summary>
        ///     Gets the phone numbers for the specified user.
        /// </summary>
        /// <param name="userId">The user to get the phone numbers of.</param>
        /// <returns>
        ///     A <see cref="Task{TResult}" /> representing the asynchronous operation that completes successfully when the
        ///     information has been retrieved, and which yields the information itself.
        /// </returns>
        /// <exception cref="ActiveDirectoryMetadataSearchException">
        ///     If information cannot be retrieved due to the metadata search failing or returning no results.
        /// </exception>
        public async Task<PhoneNumbers> GetPhoneNumbersAsync(string userId)
        {
            AssertionHelper.NotNullOrEmpty(userId, nameof(userId));

            // Each name here must match a name passed to ExtractPropertyFromResult below, because
            // attributes that were not requested come back absent and are silently returned as
            // null.
            var requestedPropertyNames = EnumerableUtilities.CreateEnumerable(
                "mobile",
                "homePhone",
                "ipPhone",
                "telephoneNumber"
            );

            var result = await SearchForMetadataAsync(userId, requestedPropertyNames, "phone numbers");

            Logger.Verbose(
                "Handling completion of Active Directory phone numbers search for user '{0}' by extracting values from " +
                "search entry '{1}'.",
                userId,
                result
            );

            // The sanitizer is only called with non-null input. An absent number stays null
            // instead of being passed to the sanitizer.
            var mobilePhoneNumber = ExtractPropertyFromResult(result, "mobile");
            mobilePhoneNumber = mobilePhoneNumber != null
                ? phoneNumberSanitizer.SanitizePhoneNumber(mobilePhoneNumber)
                : null;
            var homePhoneNumber = ExtractPropertyFromResult(result, "homePhone");
            homePhoneNumber = homePhoneNumber != null
                ? phoneNumberSanitizer.SanitizePhoneNumber(homePhoneNumber)
                : null;
            // "ipPhone" is the value returned in the Skype position of PhoneNumbers. The argument
            // order in the constructor call below must match mobile, home, Skype and office.
            var skypePhoneNumber = ExtractPropertyFromResult(result, "ipPhone");
            skypePhoneNumber = skypePhoneNumber != null
                ? phoneNumberSanitizer.SanitizePhoneNumber(skypePhoneNumber)
                : null;
            var officePhoneNumber = ExtractPropertyFromResult(result, "telephoneNumber");
            officePhoneNumber = officePhoneNumber != null
                ? phoneNumberSanitizer.SanitizePhoneNumber(officePhoneNumber)
                : null;

            return new PhoneNumbers(mobilePhoneNumber, homePhoneNumber, skypePhoneNumber, officePhoneNumber);
        }

        /// <summary>
        ///     Returns a <see cref="string" /> that represents the current object.
        /// </summary>
        /// <returns>A <see cref="string" /> that represents the current object.</returns>
        public override string ToString()
        {
            // Only the searcher is included. The sanitizer does not appear in the text.
            return $"[Active Directory Attribute Provider: Active Directory Searcher='{this.activeDirectorySearcher}']";
        }

        /// <summary>
        ///     Extracts an e-mail address from the specified <see cref="ActiveDirectorySearchEntry" />.
        /// </summary>
        /// <param name="activeDirectorySearchEntry">
        ///     The <see cref="ActiveDirectorySearchEntry" /> to extract the e-mail address from.
        /// </param>
        /// <returns>The e-mail address.</returns>
        private static string ExtractEmailFromResult(ActiveDirectorySearchEntry activeDirectorySearchEntry)
        {
            AssertionHelper.NotNull(activeDirectorySearchEntry, nameof(activeDirectorySearchEntry));

            // The proxy address takes precedence over "mail". "mail" is only consulted when there
            // is no proxyAddresses attribute or none of its values carries the prefix.
            if (activeDirectorySearchEntry.Properties.ContainsKey("proxyAddresses"))
            {
                // Proxy addresses are used in cases such as when users have unified inboxes.
                var smtpProxyAddress = activeDirectorySearchEntry.Properties["proxyAddresses"]
                    .ValuesAsStrings.LastOrDefault(value => value.StartsWith(
                        SimpleMailTransferProtocolPrefix,
                        StringComparison.Ordinal
                    ));

                // A value of exactly "SMTP:" is treated as absent, so the method falls through to
                // "mail" instead of returning an empty address.
                if (!string.IsNullOrEmpty(smtpProxyAddress))
                {
                    return smtpProxyAddress.Substring(SimpleMailTransferProtocolPrefix.Length);
                }
            }

            // This is null when neither a usable proxy address nor "mail" is present, so callers
            // may receive a null e-mail address even though the search succeeded.
            return ExtractPropertyFromResult(activeDirectorySearchEntry, "mail");
        }

        /// <summary>
        ///     Extracts a value for the specified property name from the specified <see cref="ActiveDirectorySearchEntry" />.
        /// </summary>
        /// <param name="activeDirectorySearchEntry">
        ///     The <see cref="ActiveDirectorySearchEntry" /> to extract the property value from.
        /// </param>
        /// <param name="propertyName">The property name to extract the property's value for.</param>
        /// <returns>The value extracted from the entry.</returns>
        private static string ExtractPropertyFromResult(
            ActiveDirectorySearchEntry activeDirectorySearchEntry,
            string propertyName
        )
        {
            AssertionHelper.NotNullOrEmpty(propertyName, nameof(propertyName));

            // For multi-valued attributes only the last value is returned. An absent attribute, or
            // one with no values, gives null rather than throwing.
            return !activeDirectorySearchEntry.Properties.ContainsKey(propertyName)
                ? null
                : activeDirectorySearchEntry.Properties[propertyName].ValuesAsStrings.LastOrDefault();
        }

        /// <summary>
        ///     Searches Active Directory for metadata about the specified user ID.
        /// </summary>
        /// <param name="userId">The user ID to search for metadata about.</param>
        /// <param name="propertyNames">The property names to request values for.</param>
        /// <param name="metadataDescription">A description of the metadata being retrieved.</param>
        /// <returns>
        ///     A <see cref="Task{TResult}" /> representing the asynchronous operation that completes successfully when the
        ///     search succeeds with <see cref="ActiveDirectorySearchResponse.Results" /> containing at least one entry,
        ///     which yields the first such entry.
        /// </returns>
        /// <exception cref="ActiveDirectoryMetadataSearchException">If the search fails or returns no results.</exception>
        private async Task<ActiveDirectorySearchEntry> SearchForMetadataAsync(
            string userId,
            IEnumerable<string> propertyNames,
            string metadataDescription
        )
        {
            // The public methods already check userId. These checks also guard the description
            // that is interpolated into every error message.
            AssertionHelper.NotNullOrEmpty(userId, nameof(userId));
            AssertionHelper.NotNull(propertyNames, nameof(propertyNames));
            AssertionHelper.NotNullOrEmpty(metadataDescription, nameof(metadataDescription));

            ActiveDirectorySearchResponse response;

            try
            {
                // The ID is normalized before it is escaped, so the value written into the filter
                // is exactly the validated one. Escaping stops characters such as parentheses or
                // asterisks in the ID from changing the structure of the LDAP filter. An
                // ArgumentException from normalization is caught below and reported as a search
                // failure rather than escaping to the caller.
                var escapedUserId = LdapSearchFilterTemplateUtilities.EscapeSpecialCharacters(
                    ChatIdHelper.NormalizeAndValidate(userId, ChatType.Private)
                );
                // Only entries whose msRTCSIP-UserEnabled is TRUE match, so a disabled user yields
                // an empty result set and surfaces as ObjectNotFound, not as an entry with missing
                // attributes.
                var searchFilter =
                    $"(&(msRTCSIP-PrimaryUserAddress={escapedUserId})(msRTCSIP-UserEnabled=TRUE))";
                response = await activeDirectorySearcher.SearchAsync(searchFilter, propertyNames);
            }
            catch (ArgumentException ex)
            {
                throw new ActiveDirectoryMetadataSearchException(
                    $"Failed to get {metadataDescription} for user ID '{userId}' as the ID is not a valid user ID. " +
                    "See the inner exception for details.",
                    ex,
                    ActiveDirectoryMetadataSearchFailureReason.SearchFailed
                );
            }
            catch (ActiveDirectoryException ex)
            {
                throw new ActiveDirectoryMetadataSearchException(
                    $"Failed to get {metadataDescription} for user ID '{userId}'. See the inner exception for " +
                    "details.",
                    ex,
                    ActiveDirectoryMetadataSearchFailureReason.SearchFailed
                );
            }
            catch (InvalidOperationException ex)
            {
                throw new ActiveDirectoryMetadataSearchException(
                    $"Failed to get {metadataDescription} for user ID '{userId}' as the search could not be " +
                    "performed in the current state. See the inner exception for details.",
                    ex,
                    ActiveDirectoryMetadataSearchFailureReason.SearchFailed
                );
            }

            // An empty result set is the only case reported as ObjectNotFound. All thrown failures
            // above map to SearchFailed, so callers can tell "no such enabled user" apart from
            // "could not search".
            if (!response.Results.Any())
            {
                throw new ActiveDirectoryMetadataSearchException(
                    $"Could not get {metadataDescription} for user ID '{userId}' as the Active Directory query " +
                    "returned no results.",
                    ActiveDirectoryMetadataSearchFailureReason.ObjectNotFound
                );
            }

            // If several entries match, only the first is used and the rest are ignored.
            return response.Results.First();
        }
    }
}
