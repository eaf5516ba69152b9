/*
 * Reduces text typed into a group auto-complete box to a search term, and decides whether results
 * already found for one term can be reused for the next.
 */
using System;
using System.Linq;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.ManagementTool.ViewModels.ActiveDirectory
{
	internal sealed class GroupsAutoCompleteBoxSearchTermUtilities : IGroupsAutoCompleteBoxSearchTermUtilities
	{
		private const string CommonNamePrefix = "CN=";

		public string GetSearchTerm(string inputBoxValue)
		{
			AssertionHelper.NotNull(inputBoxValue, "inputBoxValue");

			inputBoxValue = inputBoxValue.Trim();

			if (inputBoxValue.Length == 0)
			{
				return string.Empty;
			}

			string[] inputBoxTokens = inputBoxValue.Split(',');

			// Example: " CN=Sales,OU=Groups" is trimmed and split at commas, giving "Sales"; text
			// without the prefix comes back trimmed and whole.
			if (inputBoxTokens.Any() && inputBoxTokens[0].StartsWith(CommonNamePrefix, StringComparison.OrdinalIgnoreCase))
			{
				return inputBoxTokens[0].Substring(CommonNamePrefix.Length);
			}

			return inputBoxValue;
		}

		public bool AreResultsFromPreviousSearchTermStillRelevant(string previousSearchTerm, string nextSearchTerm)
		{
			AssertionHelper.NotNull(previousSearchTerm, "previousSearchTerm");
			AssertionHelper.NotNull(nextSearchTerm, "nextSearchTerm");

			// True when the next term is a case-insensitive prefix of the previous one, e.g.
			// "Sales" then "sal"; an empty next term always gives true.
			return previousSearchTerm.StartsWith(nextSearchTerm, StringComparison.OrdinalIgnoreCase);
		}
	}
}
