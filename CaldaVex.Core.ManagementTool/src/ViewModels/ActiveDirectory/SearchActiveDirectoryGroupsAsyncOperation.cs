/*
 * Runs one Active Directory search for groups whose common name contains a term, and completes
 * with the distinguished names found. The searcher is taken from the shared
 * ActiveDirectoryGroupSearchManagerStateProvider, which
 * UpdateActiveDirectorySearcherAsyncOperation fills. A missing searcher, an
 * InvalidOperationException or an ActiveDirectoryException yields an empty result rather than a
 * failure. Other non-critical exceptions complete the operation with that exception, and critical
 * ones are rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CaldaVex.Core.Common.ActiveDirectory;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.ManagementTool.ViewModels.ActiveDirectory
{
	internal sealed class SearchActiveDirectoryGroupsAsyncOperation : AbstractAsyncOperation<IEnumerable<string>>
	{
		/// <summary>
		/// Only distinguishedName is requested, since it is the only attribute read from each
		/// result.
		/// </summary>
		private static readonly IEnumerable<string> DistinguishedNameOnlyProperties = EnumerableUtilities.ToEnumerable("distinguishedName");

		/// <summary>
		/// Size limit of 50 entries per search.
		/// </summary>
		private static readonly IActiveDirectorySearchLimitCriteria SearchLimit = new SizeLimitActiveDirectorySearchLimitCriteria(50);

		/// <summary>
		/// Used for an empty term, so every group that has any common name matches.
		/// </summary>
		private const string EmptySearchTermFilter = "(&(objectCategory=group)(CN=*))";

		/// <summary>
		/// The term goes into {0} between wildcards, e.g. "Sales" gives
		/// "(&amp;(objectCategory=group)(CN=*Sales*))", a match anywhere in the name.
		/// </summary>
		private const string SearchTermFilterTemplate = "(&(objectCategory=group)(CN=*{0}*))";

		private readonly string searchTerm;

		private readonly ActiveDirectoryGroupSearchManagerStateProvider groupSearchManagerStateProvider;

		public SearchActiveDirectoryGroupsAsyncOperation(string searchTerm, ActiveDirectoryGroupSearchManagerStateProvider groupSearchManagerStateProvider, CancellationToken cancellationToken)
			: base(cancellationToken)
		{
			AssertionHelper.NotNull(searchTerm, "searchTerm");
			AssertionHelper.NotNull(groupSearchManagerStateProvider, "groupSearchManagerStateProvider");

			this.searchTerm = searchTerm;
			this.groupSearchManagerStateProvider = groupSearchManagerStateProvider;
		}

		protected override async void DoProcess()
		{
			// Read when processing starts, not at construction, so the search uses whatever
			// searcher is current then. The update operation sets this to null while it rebuilds
			// and leaves it null on failure.
			ILdapConnectionActiveDirectorySearcher activeDirectorySearcher = this.groupSearchManagerStateProvider.ActiveDirectorySearcher;
			if (activeDirectorySearcher == null)
			{
				Logger.Verbose("Immediately abandoning processing of operation to search for groups with search term '{0}' as an Active Directory searcher is not available. The search will be completed with an empty results set.", this.searchTerm);

				CompleteWithResult(Enumerable.Empty<string>());
				return;
			}

			Logger.Verbose("Beginning processing of operation to search for groups with search term '{0}' using current Active Directory searcher '{1}' by formatting the search filter.", this.searchTerm, activeDirectorySearcher);

			try
			{
				string searchFilter = GetSearchFilter(this.searchTerm);

				Logger.Verbose("Performing Active Directory search with search filter '{0}' using current Active Directory searcher '{1}' as part of request to search for groups with search term '{2}'.", searchFilter, activeDirectorySearcher, this.searchTerm);

				ActiveDirectorySearchResponse results = await activeDirectorySearcher.SearchAsync(searchFilter, DistinguishedNameOnlyProperties, SearchLimit);
				// Materialised once so the count can be logged and the same list handed to
				// CompleteWithResult.
				var matchedGroupDistinguishedNames = results.Results.Select(match => match.DistinguishedName).ToList();

				Logger.Verbose("Completing request to search for groups with search term '{0}' with '{1}' results were returned from Active Directory search with search filter '{2}'.", this.searchTerm, matchedGroupDistinguishedNames.Count, searchFilter);

				CompleteWithResult(matchedGroupDistinguishedNames);
			}
			catch (InvalidOperationException exception)
			{
				// A failed search is reported to the caller as an empty result set, not as an
				// exception; the ActiveDirectoryException branch below does the same.
				Logger.Error("Failed to search for groups with search term '{0}' as the Active Directory search failed. See the exception for details. The search will be completed with an empty results set.", exception, this.searchTerm);

				CompleteWithResult(Enumerable.Empty<string>());
			}
			catch (ActiveDirectoryException exception)
			{
				Logger.Error("Failed to search for groups with search term '{0}' as the Active Directory search failed. See the exception for details. The search will be completed with an empty results set.", exception, this.searchTerm);

				CompleteWithResult(Enumerable.Empty<string>());
			}
			catch (Exception exception)
			{
				// Critical exceptions escape; any other exception becomes the operation's outcome
				// through CompleteWithException.
				if (exception.IsCriticalException())
				{
					throw;
				}

				CompleteWithException(exception);
			}
		}

		private static string GetSearchFilter(string searchTerm)
		{
			AssertionHelper.NotNull(searchTerm, "searchTerm");

			// The term passes through EscapeSpecialCharacters before it is placed in the template.
			return searchTerm.Length == 0 ? SearchActiveDirectoryGroupsAsyncOperation.EmptySearchTermFilter : string.Format(SearchActiveDirectoryGroupsAsyncOperation.SearchTermFilterTemplate, searchTerm.EscapeSpecialCharacters());
		}
	}
}
