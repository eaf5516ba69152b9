using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Ucma.Contacts
{
    /// <summary>
    /// Builds a single search result by treating the search term as a SIP address. Terms that do
    /// not fit return an empty result instead of an error.
    /// </summary>
    internal sealed class InferredSipAddressUserSearcher : IUserSearcher
    {
        /// <summary>
        /// This empty result is shared by every call, and its empty Errors dictionary is reused in
        /// the success result as well.
        /// </summary>
        private static readonly IncrementalOperationResult<string, UserSearchResultEntry> EmptyQueryResult = new IncrementalOperationResult<string, UserSearchResultEntry>(new Dictionary<string, UserSearchResultEntry>(), new Dictionary<string, Exception>(), Enumerable.Empty<Exception>());
        private const char AtSignCharacter = '@';
        private const string SipPrefix = "sip:";
        private readonly DisposalFlag disposalFlag = new DisposalFlag("Inferred SIP Address User Searcher");

        public void Dispose()
        {
            this.disposalFlag.TrySet();
        }

        public Task<IncrementalOperationResult<string, UserSearchResultEntry>> SearchUsersAsync(IUserSearchCriteria userSearchCriteria, IProgress<QueryProgressNotification<string, UserSearchResultEntry>> progressHandler)
        {
            AssertionHelper.NotNull(userSearchCriteria, "userSearchCriteria");

            this.disposalFlag.AssertNotDisposed("Cannot search for users as this instance has been disposed.");

            var anyTermUserSearchCriteria = userSearchCriteria as AnyTermUserSearchCriteria;
            if (anyTermUserSearchCriteria == null)
            {
                Logger.Verbose("Abandoning inferring user SIP address from user search criteria '{0}' as the criteria does not represent a single search term.", userSearchCriteria);
                return Task.FromResult(EmptyQueryResult);
            }

            string userAtHostCandidate = anyTermUserSearchCriteria.SearchTerm;
            // The sip: prefix is matched in any case and removed, and it is added back in lower
            // case before normalization. For example, "SIP:a@b" is checked as "a@b" and normalized
            // from "sip:a@b".
            if (userAtHostCandidate.StartsWith(SipPrefix, StringComparison.OrdinalIgnoreCase))
            {
                userAtHostCandidate = userAtHostCandidate.Substring(SipPrefix.Length);
            }

            Logger.Verbose("Beginning inferring of user SIP address from user search criteria '{0}' by evaluating user@host candidacy for resolved candidate '{1}'.", userSearchCriteria, userAtHostCandidate);

            if (!IsUserAtHost(userAtHostCandidate))
            {
                Logger.Verbose("Abandoning inferring of user SIP address from user search criteria '{0}' as the user@host candidate '{1}' failed the candidacy evaluation.", userSearchCriteria, userAtHostCandidate);
                return Task.FromResult(EmptyQueryResult);
            }

            string normalizedUserId;
            try
            {
                // A validation failure here is logged and returns an empty result, so a malformed
                // term never throws to the caller.
                normalizedUserId = ChatIdHelper.NormalizeAndValidate(SipPrefix + userAtHostCandidate, ChatType.Private);
            }
            catch (ArgumentException argumentException)
            {
                Logger.Verbose("Abandoning inferring of user SIP address from user search criteria '{0}' as the user@host candidate '{1}' passed the candidacy evaluation but failed user ID validation. See the exception for details.", argumentException, userSearchCriteria, userAtHostCandidate);
                return Task.FromResult(EmptyQueryResult);
            }

            // The display name is the search term exactly as the user typed it, including any sip:
            // prefix.
            UserSearchResultEntry inferredUserSearchResult = new UserSearchResultEntry(new User(normalizedUserId, Enumerable.Empty<IUserMetadata>()), new[] { new DisplayNameMetadata(anyTermUserSearchCriteria.SearchTerm) });

            Logger.Verbose("Completing inferring of user SIP address from user search criteria '{0}' with inferred user search result '{1}'.", userSearchCriteria, inferredUserSearchResult);

            var indexedUserSearchResults = new Dictionary<string, UserSearchResultEntry>
            {
                { normalizedUserId, inferredUserSearchResult }
            };

            // The progress handler is optional, and when one is given it gets the same single
            // entry as the final result.
            if (progressHandler != null)
            {
                progressHandler.Report(new QueryProgressNotification<string, UserSearchResultEntry>(indexedUserSearchResults, EmptyQueryResult.Errors));
            }

            return Task.FromResult(new IncrementalOperationResult<string, UserSearchResultEntry>(indexedUserSearchResults, EmptyQueryResult.Errors, Enumerable.Empty<Exception>()));
        }

        private static bool IsUserAtHost(string userAtHostCandidate)
        {
            AssertionHelper.NotNull(userAtHostCandidate, "userAtHostCandidate");

            // The minimum size of a string that could be in the form user@host would be 3 characters comprising of 1 character at the start for the user, the '@' and 1 character at the end for the host.
            // Any string with a length shorter than this value cannot be a userAtHostCandidate.
            if (userAtHostCandidate.Length < 3)
            {
                return false;
            }

            // IndexOf finds the first '@'. For "a@b@c" the delimiter is at 1, and the check below
            // then rejects the second '@' in the host.
            int userAtHostDelimiterPosition = userAtHostCandidate.IndexOf(AtSignCharacter);

            // If a '@' could not be found or it is the first or last character in userAtHostCandidate, then the string is not in the form userAtHostCandidate and hence we should exit.
            if (userAtHostDelimiterPosition == -1 || userAtHostDelimiterPosition == 0 || userAtHostDelimiterPosition == userAtHostCandidate.Length - 1)
            {
                return false;
            }

            // If the user ID contains another '@' within the host name component after the first found '@' delimiter position then it is not in the form userAtHostCandidate. 
            // This is required since userAtHostCandidates are allowed to contain multiple '@' characters within the user name component before the first found '@' delimiter position.
            if (userAtHostCandidate.IndexOf(AtSignCharacter, userAtHostDelimiterPosition + 1) > -1)
            {
                return false;
            }

            // No further checks on the basis that the host components can be various formats (domains(simple):example.org, FQDNs(complex):example.org.uk, IP V4:192.168.43.24, IP V6:0000:0000:0000:0000:0000:FFFF:C0A8:2B18) and these can be used in different ways: local, intranet, internet
            return true;
        }
    }
}
