/*
 * Runs one Active Directory user lookup as an incremental async operation. DoProcess turns the
 * criteria into an LDAP filter, asks the searcher for three configured properties, and converts
 * each returned entry into a user result keyed by user ID. GetUserSearchResults, GetUser and
 * GetUserMetadata form that conversion path. An entry that GetUser rejects with ArgumentException
 * is logged and skipped, so one bad entry does not fail the search. Each handled outcome ends in
 * either CompleteWithException or Complete, after AddResults when users were found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.ActiveDirectory;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Ucma.ActiveDirectory
{
    /// <summary>
    /// Results are keyed by the user ID string and carry a UserSearchResultEntry per user.
    /// </summary>
    internal sealed class ActiveDirectoryUserSearchAsyncOperation : AbstractIncrementalAsyncOperation<string, UserSearchResultEntry>
    {
        /// <summary>
        /// Only these three property names are requested from the searcher, so GetUser and
        /// GetUserMetadata can read no other properties from an entry.
        /// </summary>
        private readonly IEnumerable<string> propertyNames;
        private readonly string sipAddressPropertyName;
        private readonly string emailPropertyName;
        private readonly string displayNamePropertyName;

        private readonly IUserSearchCriteria userSearchCriteria;
        private readonly ILdapSearchFilterFormatter ldapSearchFilterFormatter;
        private readonly IActiveDirectorySearcher activeDirectorySearcher;

        /// <summary>
        /// All six dependencies must be non-null; the progress handler is not checked here and goes
        /// straight to the base class.
        /// </summary>
        public ActiveDirectoryUserSearchAsyncOperation(IUserSearchCriteria userSearchCriteria, ILdapSearchFilterFormatter ldapSearchFilterFormatter, IActiveDirectorySearcher activeDirectorySearcher, string sipAddressPropertyName, string emailPropertyName, string displayNamePropertyName, IProgress<QueryProgressNotification<string, UserSearchResultEntry>> progressHandler)
            : base(progressHandler)
        {
            AssertionHelper.NotNull(userSearchCriteria, nameof(userSearchCriteria));
            AssertionHelper.NotNull(ldapSearchFilterFormatter, nameof(ldapSearchFilterFormatter));
            AssertionHelper.NotNull(activeDirectorySearcher, nameof(activeDirectorySearcher));
            AssertionHelper.NotNull(sipAddressPropertyName, nameof(sipAddressPropertyName));
            AssertionHelper.NotNull(emailPropertyName, nameof(emailPropertyName));
            AssertionHelper.NotNull(displayNamePropertyName, nameof(displayNamePropertyName));

            this.userSearchCriteria = userSearchCriteria;
            this.ldapSearchFilterFormatter = ldapSearchFilterFormatter;
            this.activeDirectorySearcher = activeDirectorySearcher;

            this.sipAddressPropertyName = sipAddressPropertyName;
            this.emailPropertyName = emailPropertyName;
            this.displayNamePropertyName = displayNamePropertyName;

            // This must run after the three name fields are assigned, since it reads them; the
            // order is SIP address, email, display name.
            this.propertyNames = EnumerableUtilities.CreateEnumerable(this.sipAddressPropertyName, this.emailPropertyName, this.displayNamePropertyName);
        }

        /// <summary>
        /// The method is async void, so its outcome reaches callers only through the completion
        /// calls, not through a returned task; every exit path here therefore calls Complete or
        /// CompleteWithException before returning.
        /// </summary>
        protected override async void DoProcess()
        {
            Logger.Verbose("Beginning Active Directory user search operation for criteria '{0}' by formatting criteria into LDAP search filter.", this.userSearchCriteria);

            string searchFilter;

            // A formatter failure is passed on as the raw ArgumentException, unlike searcher
            // failures below, which are wrapped in UserSearchException.
            try
            {
                searchFilter = this.ldapSearchFilterFormatter.FormatUserSearchFilter(this.userSearchCriteria);
            }
            catch (ArgumentException exception)
            {
                this.CompleteWithException(exception);
                return;
            }

            ActiveDirectorySearchResponse searchResponse;

            try
            {
                Logger.Verbose("Performing Active Directory user search with search filter '{0}' through AD searcher '{1}' for user search operation for criteria '{2}'.", searchFilter, this.activeDirectorySearcher, this.userSearchCriteria);

                searchResponse = await this.activeDirectorySearcher.SearchAsync(searchFilter, this.propertyNames);
            }
            catch (ActiveDirectoryException exception)
            {
                // Each directory failure reason maps to a search failure reason:
                // InvalidSearchFilter to InvalidSearchParameters; InvalidQuery and
                // LdapProtocolError to RequestProcessingError; ServerNotOperational and
                // NotEstablished to CommunicationError; ServerBusy to ServiceBusy; any other to
                // Unknown. The original exception is kept as the inner exception.
                switch (exception.FailureReason)
                {
                    case ActiveDirectoryFailureReason.InvalidSearchFilter:
                    {
                        this.CompleteWithException(new UserSearchException("Failed to perform Active Directory user search as the search filter was invalid. See the inner exception for details.", SearchFailureReason.InvalidSearchParameters, exception));
                        break;
                    }
                    case ActiveDirectoryFailureReason.InvalidQuery:
                    {
                        this.CompleteWithException(new UserSearchException("Failed to perform Active Directory user search as the LDAP query failed. See the inner exception for details.", SearchFailureReason.RequestProcessingError, exception));
                        break;
                    }
                    case ActiveDirectoryFailureReason.LdapProtocolError:
                    {
                        this.CompleteWithException(new UserSearchException("Failed to perform Active Directory user search as the LDAP search operation failed. See the inner exception for details.", SearchFailureReason.RequestProcessingError, exception));
                        break;
                    }
                    case ActiveDirectoryFailureReason.ServerNotOperational:
                    {
                        this.CompleteWithException(new UserSearchException("Failed to perform Active Directory user search as the directory server is not operational. See the inner exception for details.", SearchFailureReason.CommunicationError, exception));
                        break;
                    }
                    case ActiveDirectoryFailureReason.ServerBusy:
                    {
                        this.CompleteWithException(new UserSearchException("Failed to perform Active Directory user search as the directory server is busy. See the inner exception for details.", SearchFailureReason.ServiceBusy, exception));
                        break;
                    }
                    case ActiveDirectoryFailureReason.NotEstablished:
                    {
                        this.CompleteWithException(new UserSearchException("Failed to perform Active Directory user search as the connection to the directory is not established. See the inner exception for details.", SearchFailureReason.CommunicationError, exception));
                        break;
                    }
                    default:
                    {
                        this.CompleteWithException(new UserSearchException("Failed to perform Active Directory user search. See the inner exception for details.", SearchFailureReason.Unknown, exception));
                        break;
                    }
                }

                // The operation is already completed with an error and searchResponse is
                // unassigned on this path, so processing must stop here.
                return;
            }
            catch (InvalidOperationException exception)
            {
                // A searcher that cannot run in its current state is reported with the Unknown
                // failure reason.
                this.CompleteWithException(new UserSearchException("Failed to perform Active Directory user search as the search could not be performed in the current state. See the inner exception for details.", SearchFailureReason.Unknown, exception));
                return;
            }

            var results = searchResponse.Results;
            // Count() enumerates Results here, and GetUserSearchResults enumerates it a second
            // time below.
            var resultCount = results.Count();

            // With no directory entries the operation completes without calling AddResults at all.
            if (resultCount == 0)
            {
                Logger.Verbose("Handling completion of Active Directory user search with filter '{0}' by declaring search operation for user search criteria '{1}' as completed as no results were returned.", searchFilter, this.userSearchCriteria);
                this.Complete();
                return;
            }

            Logger.Verbose("Handling completion of Active Directory user search with filter '{0}' by extracting users from '{1}' results for user search criteria '{2}'.", searchFilter, resultCount, this.userSearchCriteria);

            var userSearchResults = this.GetUserSearchResults(results);
            var userSearchResultCount = userSearchResults.Count;

            // Every entry was rejected or was a duplicate, so this is treated like an empty search
            // rather than as an error.
            if (userSearchResultCount == 0)
            {
                Logger.Verbose("Declaring search operation for user search criteria '{0}' as completed as no users could be obtained from the '{1}' Active Directory user search results for search filter '{2}'.", userSearchCriteria, resultCount, searchFilter);
                this.Complete();
                return;
            }

            Logger.Verbose("Declaring search operation for user search criteria '{0}' as completed with '{1}' users obtained from the '{2}' Active Directory user search results for search filter '{3}'.", userSearchCriteria, userSearchResultCount, resultCount, searchFilter);
            // If an ID collides with one the operation already holds, the merge keeps the new
            // entry when it has a value and otherwise keeps the existing one.
            this.AddResults(userSearchResults, (userId, existingValueOrError, newValueOrError) => newValueOrError.HasValue ? newValueOrError : existingValueOrError);
            this.Complete();
        }

        /// <summary>
        /// Builds a dictionary keyed by user ID with case-insensitive ordinal comparison, so the
        /// first entry for an ID wins. For example, two entries whose IDs differ only in letter
        /// case give one result, and the second is logged and dropped.
        /// </summary>
        private IReadOnlyDictionary<string, UserSearchResultEntry> GetUserSearchResults(IEnumerable<ActiveDirectorySearchEntry> activeDirectorySearchEntries)
        {
            AssertionHelper.NotNull(activeDirectorySearchEntries, nameof(activeDirectorySearchEntries));

            var results = new Dictionary<string, UserSearchResultEntry>(StringComparer.OrdinalIgnoreCase);

            foreach (var activeDirectorySearchEntry in activeDirectorySearchEntries)
            {
                UserSearchResultEntry user;

                try
                {
                    user = this.GetUser(activeDirectorySearchEntry);
                }
                catch (ArgumentException exception)
                {
                    // Only ArgumentException is caught, which is the one exception type GetUser
                    // uses to reject an entry.
                    Logger.Warn("Failed to handle Active Directory search entry '{0}' as a user search result. See the exception for details. The entry will be excluded from the results.", exception, activeDirectorySearchEntry);
                    continue;
                }

                // The ID comes from the User that GetUser built from the normalized SIP address
                // value.
                var userId = user.User.Id;

                if (results.ContainsKey(userId))
                {
                    Logger.Warn("Failed to handle Active Directory search entry '{0}' as a user search result as the results set already contains an entry for user ID '{1}'. The entry will be excluded from the results.", activeDirectorySearchEntry, userId);
                    continue;
                }

                results.Add(userId, user);
            }

            return results;
        }

        /// <summary>
        /// Throws ArgumentException when the SIP address property is missing, has no non-empty last
        /// value, or fails validation. GetUserSearchResults depends on that single exception type
        /// to skip the entry.
        /// </summary>
        private UserSearchResultEntry GetUser(ActiveDirectorySearchEntry activeDirectorySearchEntry)
        {
            AssertionHelper.NotNull(activeDirectorySearchEntry, nameof(activeDirectorySearchEntry));

            if (!activeDirectorySearchEntry.Properties.ContainsKey(this.sipAddressPropertyName))
            {
                throw new ArgumentException("Failed to handle Active Directory search entry as a user search result as the result does not contain a SIP address property.");
            }

            // For a multi-valued property the last value is used; an empty value list gives null,
            // which the next check rejects.
            var sipAddressPropertyValue = activeDirectorySearchEntry.Properties[this.sipAddressPropertyName].ValuesAsStrings.LastOrDefault();

            if (string.IsNullOrEmpty(sipAddressPropertyValue))
            {
                throw new ArgumentException("Failed to handle Active Directory search entry as a user search result as the result does not contain a value for the SIP address property.");
            }

            string normalizedSipAddressPropertyValue;

            try
            {
                // The address is normalized and validated as a private chat ID, and the normalized
                // form becomes the user's ID.
                normalizedSipAddressPropertyValue = ChatIdHelper.NormalizeAndValidate(sipAddressPropertyValue, Collaboration.Model.ChatType.Private);
            }
            catch (ArgumentException exception)
            {
                // The validation failure is rewrapped so the caller sees one exception type, with
                // the validator's exception kept as the inner exception.
                throw new ArgumentException("Failed to handle Active Directory search entry as a user search result as the SIP address property value could not be validated.", exception);
            }

            var userMetadata = this.GetUserMetadata(activeDirectorySearchEntry);

            // The user's metadata is carried inside the User; the entry's second collection is
            // always empty here.
            return new UserSearchResultEntry(new User(normalizedSipAddressPropertyValue, userMetadata), Enumerable.Empty<IUserMetadata>());
        }

        /// <summary>
        /// Email and display name are optional. A missing property or an empty last value just
        /// omits that item, so the list may be empty; when both are present, email comes before
        /// display name.
        /// </summary>
        private IEnumerable<IUserMetadata> GetUserMetadata(ActiveDirectorySearchEntry activeDirectorySearchEntry)
        {
            AssertionHelper.NotNull(activeDirectorySearchEntry, nameof(activeDirectorySearchEntry));

            var userMetadata = new List<IUserMetadata>();

            if (activeDirectorySearchEntry.Properties.ContainsKey(this.emailPropertyName))
            {
                var emailAddress = activeDirectorySearchEntry.Properties[this.emailPropertyName].ValuesAsStrings.LastOrDefault();

                if (!string.IsNullOrEmpty(emailAddress))
                {
                    userMetadata.Add(new EmailAddressMetadata(emailAddress));
                }
            }

            if (activeDirectorySearchEntry.Properties.ContainsKey(this.displayNamePropertyName))
            {
                var displayName = activeDirectorySearchEntry.Properties[this.displayNamePropertyName].ValuesAsStrings.LastOrDefault();

                if (!string.IsNullOrEmpty(displayName))
                {
                    userMetadata.Add(new DisplayNameMetadata(displayName));
                }
            }

            return userMetadata;
        }
    }
}
